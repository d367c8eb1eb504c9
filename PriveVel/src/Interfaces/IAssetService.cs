/*
 * Reads files as text or streams, including drawable resources by name.
 */
using System.IO;

namespace PriveVel.Interfaces
{
    public interface IAssetService
    {
        string Read(string filePath);

        Stream ReadStreamFromDrawable(string fileName);

        Stream ReadStream(string filePath);
    }
}
