using System;

using Interfaces;
using JalreRio;

namespace BusinessLogik
{
    /// <summary>
    /// Sound test from the extras page: plays the OK and the failure sound of the device, so the
    /// driver can check that the scanner feedback is audible. Back returns to the extras page.
    /// </summary>
    public class CSoundDlg : PrabordBasePage
    {
        public static CSoundDlg ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent)
        {
            return new CSoundDlg(grafikAdapter, parent);
        }

        public CSoundDlg(IWkGrafik grafikAdapter, IWkBasicDialog parent)
            : base(613, grafikAdapter, parent, true)
        {
            InitializePage();
        }

        public override void InitializePage()
        {
            EnableBackButtonWithoutMessage();
            SetDefaultOrientationMode();

            SetTitel(LNG.DE(WkT_.PRABORD_SOUND));
            SetHeader();

            AddButton(CWKLNG.NOWKT("IDC_SOUND_OK"), BelowPreviousElement, EditTextProps(1), LNG.DE(282), new WkEventHandler(OnSoundOk)); // Ok
            AddButton(CWKLNG.NOWKT("IDC_SOUND_FAIL"), BelowPreviousElement, EditTextProps(1), LNG.DE(21904), new WkEventHandler(OnSoundFail));

            ResumePageLayout(RootElement);
        }

        public void OnSoundOk(object sender, EventArgs args)
        {
            MobileMain.GetOsAdapter().GetSoundGenerator().SoundOk();
        }

        public void OnSoundFail(object sender, EventArgs args)
        {
            MobileMain.GetOsAdapter().GetSoundGenerator().SoundFail();
        }

        public override void OnCancel(object sender, EventArgs args)
        {
            ReturnToParent(false);
        }
    }
}
