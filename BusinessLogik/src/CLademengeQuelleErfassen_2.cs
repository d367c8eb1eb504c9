using Interfaces;

namespace BusinessLogik
{
    /// <summary>
    /// Quantity loaded at a source weighed on the scale (gas mode 10), in KG, with the transport document number.
    /// </summary>
    public class CLademengeQuelleErfassen_2 : CLademengeQuelleErfassen
    {
        public static new CLademengeQuelleErfassen_2 ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent)
        {
            return new CLademengeQuelleErfassen_2(grafikAdapter, parent);
        }

        public CLademengeQuelleErfassen_2(IWkGrafik grafikAdapter, IWkBasicDialog parent)
            : base(grafikAdapter, parent, null, false, Messart.eLademengeWaage)
        {
        }
    }
}
