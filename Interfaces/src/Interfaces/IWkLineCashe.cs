/*
 * A buffer of integer points with width, height, current line index and scale.
 */
using JalreRio;

namespace Interfaces
{
    public interface IWkLineCashe
    {
        IntPointXY[] LineCashe { get; }
        int width { get; }
        int height { get; }
        int lineIdx { get; }
        double scale { get; }

        void Clear();
    }
}
