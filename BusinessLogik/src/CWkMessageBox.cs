/*
 * A message page with an upper and a lower text, OK and/or cancel buttons chosen by MessageBoxBtn,
 * and optionally an extra button, a confirmation check box and an auto-close timer. The ShowDialog
 * overloads fill in defaults (null labels, no check box, empty extra button) and all end in the
 * one constructor, which replaces null texts and properties and builds the page. Every button and
 * the timer lead to OnOk or OnCancel, which stop the timer, report to the callback set through
 * DoModalNotBlocking and dispose the page. ExtrabuttonClicked tells the callback which kind of OK
 * it got.
 */
using System;

namespace BusinessLogik
{
	public class CWkMessageBox : ObdemexBasePage, Interfaces.IWkModalDlg
    {
		/// <summary>
		/// Created only when m_iAutoCloseInSec is positive; set to null when the page closes, which
		/// OnTimer checks.
		/// </summary>
		private Interfaces.IWkCountDownTimer m_Timer = null;
		public MessageBoxBtn m_uType { get; private set; }
		/// <summary>
		/// True when OK came from the extra button; it stays set even if an unchecked box turns
		/// that OK into cancel.
		/// </summary>
		public bool ExtrabuttonClicked { get; private set; } = false;

		Interfaces.IWkModalDlgEventHandler m_ModalEvent = null;
		private int m_iAutoCloseInSec;
		private string m_strTextOben;
		private string m_strText;
		private string m_strExtraButton;
		private string m_strOkButtonLabel;
		private string m_strCancelButtonLabel;
		private Interfaces.WkElementProperties m_aPropsTextOben;
		private Interfaces.WkElementProperties m_aPropsTextUnten;
		private bool m_bCheckbox;
		private string m_strCheckboxText;
		/// <summary>
		/// Seconds counted so far, starting at 1 and compared before each increment in OnTimer.
		/// </summary>
		private int m_iTimeCounter = 1;

		/// <summary>
		/// Null labels make InitializePage use the default OK and cancel texts.
		/// </summary>
		public static CWkMessageBox ShowDialog(Interfaces.IWkGrafik grafikAdapter, 
											   Interfaces.IWkBasicDialog parent, 
											   int iAutoCloseInSec, 
											   string strTextOben, 
											   string strText, 
											   MessageBoxBtn uType,
											   Interfaces.WkElementProperties propsTextOben, 
											   Interfaces.WkElementProperties propsTextUnten)
        {
			// Default-Values fuer Ok- und Cancel-Button
			return new CWkMessageBox(grafikAdapter, parent, iAutoCloseInSec, strTextOben, strText, uType,
									 null, null,
									 propsTextOben, propsTextUnten,
									 false, string.Empty, string.Empty);
		}

		public static CWkMessageBox ShowDialog(Interfaces.IWkGrafik grafikAdapter,
											   Interfaces.IWkBasicDialog parent,
											   int iAutoCloseInSec,
											   string strTextOben, 
											   string strText, 
											   MessageBoxBtn uType, 
											   string okButtonLabel, string cancelButtonLabel,
											   Interfaces.WkElementProperties propsTextOben, 
											   Interfaces.WkElementProperties propsTextUnten)
		{
			return new CWkMessageBox(grafikAdapter, parent, iAutoCloseInSec, strTextOben, strText, uType,
									 okButtonLabel, cancelButtonLabel,
									 propsTextOben, propsTextUnten,
									 false, string.Empty, string.Empty);
		}

		public static CWkMessageBox ShowDialog(Interfaces.IWkGrafik grafikAdapter,
											   Interfaces.IWkBasicDialog parent,
											   int iAutoCloseInSec,
											   string strTextOben,
											   string strText,
											   string strExtrabutton,
											   MessageBoxBtn uType,
											   string okButtonLabel, string cancelButtonLabel,
											   Interfaces.WkElementProperties propsTextOben,
											   Interfaces.WkElementProperties propsTextUnten)
		{
			return new CWkMessageBox(grafikAdapter, parent, iAutoCloseInSec, strTextOben, strText, uType,
									 okButtonLabel, cancelButtonLabel,
									 propsTextOben, propsTextUnten,
									 false, string.Empty, strExtrabutton);
		}

		/// <summary>
		/// The only overload that can turn on the check box.
		/// </summary>
		public static CWkMessageBox ShowDialog(Interfaces.IWkGrafik grafikAdapter,
											   Interfaces.IWkBasicDialog parent,
											   int iAutoCloseInSec,
											   string strTextOben, 
											   string strText,
											   MessageBoxBtn uType, 
											   Interfaces.WkElementProperties propsTextOben, 
											   Interfaces.WkElementProperties propsTextUnten,
											   bool bCheckbox, string strCheckboxText)
		{
			// Default-Values fuer Ok- und Cancel-Button
			return new CWkMessageBox(grafikAdapter, parent, iAutoCloseInSec, strTextOben, strText, uType,
									 null, null,
									 propsTextOben, propsTextUnten,
									 bCheckbox, strCheckboxText, string.Empty);
		}

		/// <summary>
		/// Passes null properties, which the constructor replaces with fresh default ones.
		/// </summary>
		public static CWkMessageBox ShowDialog(Interfaces.IWkGrafik grafikAdapter,
											   Interfaces.IWkBasicDialog parent,
											   int iAutoCloseInSec,
											   string strTextOben,
											   string strText,
											   MessageBoxBtn uType,
											   string okButtonLabel, string cancelButtonLabel)
		{
			return ShowDialog(grafikAdapter, parent, iAutoCloseInSec, strTextOben, strText, uType, okButtonLabel, cancelButtonLabel, null, null);
		}

		public CWkMessageBox(Interfaces.IWkGrafik grafikAdapter, Interfaces.IWkBasicDialog parent,
							int iAutoCloseInSec, string strTextOben, string strText, MessageBoxBtn uType,
							string okButtonLabel, string cancelButtonLabel,
							Interfaces.WkElementProperties propsTextOben,
							Interfaces.WkElementProperties propsTextUnten,
							bool bCheckbox, string strCheckboxText, string strExtrabutton)
			: base(630, grafikAdapter, parent, true)
		{
			m_strOkButtonLabel = okButtonLabel;
			m_strCancelButtonLabel = cancelButtonLabel;
			m_iAutoCloseInSec = iAutoCloseInSec;
            // Null texts become empty strings, so the labels never get null.
            if (string.IsNullOrEmpty(strTextOben))
            {
                m_strTextOben = "";
            }
            else
			{
                m_strTextOben = strTextOben;
			}
            if (string.IsNullOrEmpty(strText))
            {
                m_strText = "";
            }
            else
            {
                m_strText = strText;
            }
            m_uType = uType;

			m_aPropsTextOben = propsTextOben;
			if (m_aPropsTextOben == null)
			{
				m_aPropsTextOben = Interfaces.WkElementProperties.Create();
			}
			m_aPropsTextUnten = propsTextUnten;
			if (m_aPropsTextUnten == null)
			{
				m_aPropsTextUnten = Interfaces.WkElementProperties.Create();
			}

			m_bCheckbox = bCheckbox;
			m_strCheckboxText = strCheckboxText;

			m_strExtraButton = strExtrabutton;

			InitializePage();
		}

        public PageBase.WkBasicDialog DoModalNotBlocking(Interfaces.IWkModalDlgEventHandler weiter)
		{
			m_ModalEvent = weiter;
			return this;
		}

		/// <summary>
		/// OK, cancel and the extra button as the type asks, the two texts, the confirmation check
		/// box CB_STATUS_MANUELL that OnOk reads, and the auto-close timer.
		/// </summary>
		public override void InitializePage()
		{
			DisableBackButton();
			SetTitel(string.Empty);
			// MB_CANCEL hides OK and MB_OK hides cancel; any other type shows both. An empty label
			// falls back to the default text just as null does.
			if (m_uType != MessageBoxBtn.MB_CANCEL)
			{
				AddTopButton(string.IsNullOrEmpty(m_strOkButtonLabel) ? JalreRio.LNG.DE(CWKLNG.WKT_(282)) : m_strOkButtonLabel, new JalreRio.WkEventHandler(OnOk), true);
			}
			if (m_uType != MessageBoxBtn.MB_OK)
			{
				AddTopButton(string.IsNullOrEmpty(m_strCancelButtonLabel) ? JalreRio.LNG.DE(CWKLNG.WKT_(37769)) : m_strCancelButtonLabel, new JalreRio.WkEventHandler(OnCancel));
			}
			if (!string.IsNullOrEmpty(m_strExtraButton))
			{
				AddTopButton(m_strExtraButton, new JalreRio.WkEventHandler(OnExtraButton));
			}
			SetHeader();

			AddLabel(AutoID, BelowPreviousElement, m_aPropsTextOben, m_strTextOben, NullWkEventHandler);
			AddLabel(AutoID, BelowPreviousElement, m_aPropsTextUnten, m_strText, NullWkEventHandler);
			if (m_bCheckbox)
			{
				AddCheckBox(CWKLNG.NOWKT("CB_STATUS_MANUELL"), BelowPreviousElement, Size_WrapContent, m_strCheckboxText, NullWkEventHandler);
			}
			ResumePageLayout(RootElement);

			// The timer ticks every 1000 ms; zero or a negative value disables auto-close.
			if (m_iAutoCloseInSec > 0)
			{
				m_Timer = MobileMain.GetOsAdapter().CreateTimer(1000, new EventHandler(OnTimer));
				m_Timer.StartTimer();
			}
		}

		private void OnExtraButton(System.Object sender, System.EventArgs args)
		{
			ExtrabuttonClicked = true;
			OnOk(sender, args);
		}

		/// <summary>
		/// A missing timer or adapter stops the ticking. Otherwise the counter is compared before
		/// its increment. With 3 seconds the ticks see 1, 2 and 3, so the third tick calls OnOk and
		/// earlier ticks restart the timer for another second.
		/// </summary>
		private void OnTimer(System.Object sender, System.EventArgs args)
		{
			if (m_Timer == null || m_GrafikAdapter == null)
			{
				m_Timer = null;
				return;
			}
			if (m_iTimeCounter++ >= m_iAutoCloseInSec)
			{
				OnOk(this, EventArgs.Empty);
			}
			else
			{
				m_Timer.Cancel();
				m_Timer.StartTimer();
			}
		}

		/// <summary>
		/// With a check box, an unchecked box turns OK into cancel, for the timer and the extra
		/// button as well. Otherwise it stops the timer, reports OK and disposes the page.
		/// </summary>
		private void OnOk(System.Object sender, System.EventArgs args)
		{
			if (m_bCheckbox)
			{
				var cbCheck = (Interfaces.IWkHasChecked)(GetElement("CB_STATUS_MANUELL"));
				if (!cbCheck.Checked)
				{
					OnCancel(sender, args);
					return;
				}
			}

			if (m_Timer != null)
			{
				m_Timer.Cancel();
			}
			m_Timer = null;
			if (m_ModalEvent == null)
			{
				// Fehlerbehandlung
				ShowError(JalreRio.LNG.DE(74182, new[] { GetType().Name }))/* "Keine Rückmeldung im {0}"*/;
				ReturnToParent(false);
			}
			else
			{
				m_ModalEvent(this, Interfaces.WkModalDlgResult.Ok);
			}
			Dispose();
		}

		/// <summary>
		/// Stops and drops the timer first, so a later tick finds m_Timer null and does nothing.
		/// </summary>
		public override void OnCancel(System.Object sender, System.EventArgs args)
		{
			if (m_Timer != null)
			{
				m_Timer.Cancel();
			}
			m_Timer = null;
			if (m_ModalEvent == null)
			{
				// Fehlerbehandlung
				ShowError(JalreRio.LNG.DE(74182, new[] { GetType().Name }))/* "Keine Rückmeldung im {0}"*/;
				ReturnToParent(false);
			}
			else
			{
                m_ModalEvent(this, Interfaces.WkModalDlgResult.Cancel);
			}
			Dispose();
		}

        /// <summary>
        /// Forwards the interface call to the base ReturnToParent.
        /// </summary>
        bool Interfaces.IWkModalDlg.ReturnToParent(bool refreshDialog)
        {
			return base.ReturnToParent(refreshDialog);
        }
    }
}
