/*
 * Opens a package storage page for one package number: sets its title, NlsgIst to zero and
 * VpeNumber on VpeStorageBaseDialog before the page is built.
 */
using System;
using Interfaces;
using JalreRio;

namespace BusinessLogik
{
    public class TourStorageDlg : VpeStorageBaseDialog
    {
        public static TourStorageDlg ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent, String strVpeLhm)
        {
            return new TourStorageDlg(grafikAdapter, parent, strVpeLhm);
        }

        public TourStorageDlg(IWkGrafik grafikAdapter, IWkBasicDialog parent, String strVpeLhm)
            : base(4450, grafikAdapter, parent)
        {
            SetTitel(CWKLNG.TXT100D);
            NlsgIst = 0;

            this.VpeNumber = strVpeLhm;

            InitializePage();
        }
    }
}
