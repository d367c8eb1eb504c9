using Interfaces;

namespace BusinessLogik
{
    /// <summary>
    /// Quantity loaded at a source without a scale (gas mode 10), with the transport document number.
    /// </summary>
    public class CLademengeQuelleErfassen_2a : CLademengeQuelleErfassen
    {
        public static new CLademengeQuelleErfassen_2a ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent)
        {
            return new CLademengeQuelleErfassen_2a(grafikAdapter, parent);
        }

        public CLademengeQuelleErfassen_2a(IWkGrafik grafikAdapter, IWkBasicDialog parent)
            : base(grafikAdapter, parent, null, false, Messart.eLademenge)
        {
        }
    }
}
