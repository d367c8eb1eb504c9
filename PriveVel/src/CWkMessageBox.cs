/*
 * Shows modal message boxes with one to three buttons through Acr.UserDialogs, and keeps the one
 * open box in a shared field so it can later be closed or re-titled. Every ShowMessageBox variant
 * ends in ShowMessageBoxAutoClose. That method picks an action sheet, a confirm box or an alert by
 * which button texts are set, and stores the returned handle in dialog. For a positive time it
 * also starts a one-shot timer that closes that box. Each button closes the box and then runs its
 * handler with this instance as sender, and SetTitle rebuilds the box from the arguments saved by
 * the last show call.
 */
using System;
using System.Data;
using Acr.UserDialogs;
using DialogUtilities;
using WkBase;
using Xamarin.Forms;
using PriveVel.Utils;
using PriveVel;

namespace PriveVel
{

    public class CWkMessageBox : IWkMessageBox
    {
        /// <summary>
        /// Handle of the box now shown, or null. The show call sets it on the UI thread, and Close
        /// or the auto-close timer clears it. Only one box is tracked, so a second show replaces
        /// the handle without closing the first box.
        /// </summary>
        private IDisposable dialog; 

        /// <summary>
        /// Shows the open box again with another title; the dialogs take no new title once shown.
        /// </summary>
        private Action<string> showWithTitle;

        /// <summary>
        /// Does nothing unless a box is tracked and a show call has stored its arguments. Otherwise
        /// it closes the box and shows it again with the same message, buttons, handlers and
        /// auto-close time but the given title, so a positive auto-close time starts a fresh timer.
        /// </summary>
        public void SetTitle(string title)
        {
            if (dialog == null || showWithTitle == null)
                return;
            Close();
            showWithTitle(title);
        }
        /// <summary>
        /// The handle is disposed on the UI thread, and the null-conditional makes a repeated call
        /// do nothing.
        /// </summary>
        public void Close()
        {
            Thread.RunOnUiThread(() => { 
                dialog?.Dispose(); dialog = null;
            });

        }

        public void ShowMessageBox(int iIcon, string strTitle, string strMessage, string strTextBtn1, EventHandler evHndBtn1, string strTextBtn2,
            EventHandler evHndBtn2, string strTextBtn3, EventHandler evHndBtn3)
        {
            // A time of 0 skips the auto-close timer, so the box stays until a button is pressed
            // or Close is called.
            ShowMessageBoxAutoClose(iIcon, strTitle, strMessage, 0, strTextBtn1, evHndBtn1, strTextBtn2, evHndBtn2, strTextBtn3,
                evHndBtn3);
        }

        /// <summary>
        /// Flattens the table to text: each row becomes one line, each cell is preceded by
        /// CWKLNG.BL and the line ends with CWKLNG.CRLF. A row with cells a and b gives BL a BL b
        /// CRLF. A null cell adds only its prefix, and a null or empty table gives an empty
        /// message.
        /// </summary>
        public void ShowMessageBox(int iIcon, string strTitle, JalreRio.WkDataTable message, string strTextBtn1, EventHandler evHndBtn1, string strTextBtn2,
            EventHandler evHndBtn2, string strTextBtn3, EventHandler evHndBtn3)
        {
            string strMessage = string.Empty;
            if (message != null && message.Rows.Count > 0)
            {
                foreach (DataRow row in message.Rows)
                {
                    for (int i = 0; i < row.ItemArray.Length; i++)
                    {
                        strMessage += CWKLNG.BL + (row.ItemArray[i])?.ToString();
                    }

                    strMessage += CWKLNG.CRLF;
                }
            }

            ShowMessageBox(iIcon, strTitle, strMessage, strTextBtn1, evHndBtn1, strTextBtn2, evHndBtn2, strTextBtn3,
                evHndBtn3);
        }

        /// <summary>
        /// Same result as ShowMessageBox with a string message; it adds no behavior of its own.
        /// </summary>
        public void ShowMessageBox2(int iIcon, string strTitle, string strMessage, string strTextBtn1, EventHandler evHndBtn1,
            string strTextBtn2, EventHandler evHndBtn2, string strTextBtn3, EventHandler evHndBtn3)
        {
            ShowMessageBox(iIcon, strTitle, strMessage, strTextBtn1, evHndBtn1, strTextBtn2, evHndBtn2, strTextBtn3,
                evHndBtn3);
        }

        public void ShowMessageBoxAutoClose(int iIcon, string strTitle, string strMessage, int timeMillis,
            string strTextBtn1, EventHandler evHndBtn1, string strTextBtn2, EventHandler evHndBtn2, string strTextBtn3,
            EventHandler evHndBtn3)
        {
            // Saved before the UI work is queued so SetTitle can rebuild this exact box. Each show
            // call overwrites it, so only the latest box can be re-titled.
            showWithTitle = title => ShowMessageBoxAutoClose(iIcon, title, strMessage, timeMillis, strTextBtn1, evHndBtn1,
                strTextBtn2, evHndBtn2, strTextBtn3, evHndBtn3);
            Thread.RunOnUiThreadAsync(() =>
            {
                // All three texts give an action sheet, the first two give a confirm box, and only
                // the first gives an alert. Any other mix, such as an empty first text, creates no
                // box and leaves dialog as it was. A third text without a second is ignored.
                if (!string.IsNullOrEmpty(strTextBtn1) && !string.IsNullOrEmpty(strTextBtn2) && !string.IsNullOrEmpty(strTextBtn3))
                {
                    ActionSheetConfig c = new ActionSheetConfig();
                    c.Title = strTitle;
                    c.Message = strMessage;
                    // Each option closes the sheet before its handler runs, and the handler gets
                    // this instance as sender.
                    c.Add(strTextBtn1, () =>
                    {
                        Close();
                        evHndBtn1?.Invoke(this, EventArgs.Empty);
                    }, null);
                    c.Add(strTextBtn2, () =>
                    {
                        Close();
                        evHndBtn2?.Invoke(this, EventArgs.Empty);
                    }, null);
                    c.Add(strTextBtn3, () =>
                    {
                        Close();
                        evHndBtn3?.Invoke(this, EventArgs.Empty);
                    }, null);
                    dialog = (UserDialogs.Instance.ActionSheet(c));
                }
                else if (!string.IsNullOrEmpty(strTextBtn1) && !string.IsNullOrEmpty(strTextBtn2))
                {
                    ConfirmConfig c = new ConfirmConfig();
                    c.Title = strTitle;
                    c.Message = strMessage;
                    // OK maps to the first handler and Cancel to the second; the flag passed to
                    // the callback tells which one was pressed.
                    c.OkText = strTextBtn1;
                    c.CancelText = strTextBtn2;

                    c.SetAction(val =>
                    {
                        Close();
                        if (val)
                            evHndBtn1?.Invoke(this, EventArgs.Empty);
                        else
                            evHndBtn2?.Invoke(this, EventArgs.Empty);
                    });
                    dialog = (UserDialogs.Instance.Confirm(c));
                }
                else if (!string.IsNullOrEmpty(strTextBtn1))
                {
                    var c = new AlertConfig();
                    c.Title = strTitle;
                    c.Message = strMessage;
                    c.OkText = strTextBtn1;

                    c.SetAction(() =>
                    {
                        Close();
                        evHndBtn1?.Invoke(this, EventArgs.Empty);
                    });
                    dialog = (UserDialogs.Instance.Alert(c));
                }

                // The timer fires once after timeMillis, since its period is Infinite. It captures
                // the handle current at this point, so its dispose targets this box even if dialog
                // is replaced later.
                if (timeMillis > 0)
                {
                    IDisposable shownDialog = dialog;
                    System.Threading.Timer myTimer = new System.Threading.Timer((s) =>
                    {
                        Thread.RunOnUiThreadAsync(() =>
                        {
                            // Only the dialog shown by this call is closed; a newer one in the
                            // shared field stays.
                            shownDialog?.Dispose();
                            if (ReferenceEquals(dialog, shownDialog))
                                dialog = null;
                        });
                    }, null, timeMillis, System.Threading.Timeout.Infinite);
                }
            });
        }
    }

}
