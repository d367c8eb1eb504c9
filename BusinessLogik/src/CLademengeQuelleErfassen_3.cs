using Interfaces;

namespace BusinessLogik
{
    /// <summary>
    /// Quantity loaded at a source for the gas data found in the preview (gas mode 9): quantity,
    /// unit and transport document number start with the preview's values, and OK completes the
    /// stop, since CAktionenZiel only departs afterwards.
    /// </summary>
    public class CLademengeQuelleErfassen_3 : CLademengeQuelleErfassen
    {
        public static CLademengeQuelleErfassen_3 ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent, DTO_GAS aGasDaten)
        {
            return new CLademengeQuelleErfassen_3(grafikAdapter, parent, aGasDaten);
        }

        public CLademengeQuelleErfassen_3(IWkGrafik grafikAdapter, IWkBasicDialog parent, DTO_GAS aGasDaten)
            : base(grafikAdapter, parent, aGasDaten, true, Messart.eLademenge)
        {
        }
    }
}
