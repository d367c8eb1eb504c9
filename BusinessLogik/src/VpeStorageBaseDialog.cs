/*
 * Page that asks for a storage location for a package unit, either typed or scanned into the
 * BD_BARCODE box, and reports the outcome to the handler given to DoModalNotBlocking. OnOk reads
 * the box and, when CallRemoteFunction is true and the text is not empty, sends it to
 * LagfunkHandler.PutStorageArea together with NbaCode, NlsgIst and VpeNumber. On success
 * StorageArea is set and the page ends with Ok; on a remote error or exception the message is
 * shown and the box is cleared. Cancelling asks for confirmation unless IsWefromTour is set.
 */
using Interfaces;
using PageBase;
using System;
using JalreRio;
using CommonUtilities;
using Valralix.RemotingUtils;
 
namespace BusinessLogik {
    public class VpeStorageBaseDialog : ObdemexBasePage, IWkModalDlg {

        /// <summary>
        /// Nicht modalen Dialog anzeigen, der nur seinen Aufrufer informiert
        /// im Cancelfall per null, nach OK GetWei zum Ergebnis
        /// </summary>
        private IWkModalDlgEventHandler m_ModalEvent;
        /// <summary>
        /// Only stores the handler and returns this page; nothing is displayed here.
        /// </summary>
        public WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter) {
            m_ModalEvent = weiter;
            return this;
        }

        
        public string VpeNumber { get; set; }
        /// <summary>
        /// -1 until set. OnOk passes it to PutStorageArea, and OnCancel picks a different question
        /// for 250.
        /// </summary>
        public Int16 NbaCode { get; set; } = -1;
        private string vpeLhmNumber = "";
        private string _StorageArea = "";
        /// <summary>
        /// When false, OnOk ends the dialog with Ok without checking the input or calling the
        /// server, and StorageArea stays empty.
        /// </summary>
        private bool _CallRemoteFunction = true;
        public bool CallRemoteFunction {
            get => _CallRemoteFunction;
            set {
                _CallRemoteFunction = value;
            }
        }
        public bool IsWefromTour { get; set; }

        /// <summary>
        /// Set only by the success handler of PutStorageArea and cleared by the two failure
        /// handlers.
        /// </summary>
        public string StorageArea { get => _StorageArea; }
        public byte NlsgIst { get; set; }

        public VpeStorageBaseDialog(int dlgId, IWkGrafik grafikAdapter, IWkBasicDialog parent) : base(dlgId, grafikAdapter, parent, true) {
            
        }

        public override void InitializePage() {

            // Scans go to OnProcessScanning. OnOk removes this listener, and only the local error
            // paths add it back.
            AddScanListener(new WkScheduler<IWkScanResult>.ChangedEventHandler(OnProcessScanning));

            AddFiller(AutoID, PageBase.CMDEPage.PlaceNotSpecified, 1);
            AddLabel(AutoID, BelowPreviousElement, PageBase.CMDEPage.Size_WrapContent, CWKLNG.WKT_(44548) + CWKLNG.NOWKT(": "), NullWkEventHandler);

                // Confirming the edit box runs the same OnOk as a scan.
                AddEditBox(CWKLNG.NOWKT("BD_BARCODE"), LocateRightOfPreviousElement, EditTextProps(1), "", 
                                                new WkEventHandler( new EventHandler(OnOk)));
            // Text 76666 is used for an empty VpeNumber and 76667 otherwise; both append
            // VpeNumber, which adds nothing in the first case.
            if (String.IsNullOrEmpty(VpeNumber)) {
                AddLabel(CWKLNG.NOWKT("BD_LBLVPENR"), BelowPreviousElement, PageBase.CMDEPage.Size_WrapContent, CWKLNG.WKT_(76666) + CWKLNG.NOWKT(": ") + VpeNumber, NullWkEventHandler);
            } else {
                AddLabel(CWKLNG.NOWKT("BD_LBLVPENR"), BelowPreviousElement, PageBase.CMDEPage.Size_WrapContent, CWKLNG.WKT_(76667) + CWKLNG.NOWKT(": ") + VpeNumber, NullWkEventHandler);
            }
            ResumePageLayout();
        }

        private void OnProcessScanning(IWkScanResult scanResult) {
            // Ignores null results and scans that arrive while another page is in front. Otherwise
            // it shows the barcode in the box and handles it as if OK was pressed.
            if (scanResult == null || !IamForeground()) return;
            m_GrafikAdapter.UpdateText(GetElement(CWKLNG.NOWKT("BD_BARCODE")), scanResult.Barcode);
            OnOk(this, EventArgs.Empty);
        }

        public void OnOk(object sender, EventArgs e)
        {
            m_GrafikAdapter.GetKbdManager().HideSoftKbd();
            // Removed before processing, so further scans are not handled while this input is
            // checked or sent.
            RemoveScanListener();
            string stStorageArea = "";
            try
            {
                stStorageArea = ((IWkHasText)GetElement(CWKLNG.NOWKT("BD_BARCODE"))).Text;
                
                //Den eingegeben Lagerplatz prüfen
                if (_CallRemoteFunction)
                {
                    if (CheckAreaNumber(stStorageArea) == true)
                    {

                        // The three handlers cover success, a remote error and an exception; the
                        // two empty strings are passed as they are.
                        LagfunkHandler.Instance.PutStorageArea
                        (
                            "",
                            "",
                            new EventHandler((s1, r1) =>
                            {
                                { this._StorageArea = stStorageArea; }
                                // The area is stored before the dialog ends, so the caller's Ok
                                // handling can read StorageArea.
                                this.m_GrafikAdapter.RunOnUiThread(() => {
                                    this.DialogBeenden();
                                });
                            }),
                            new EventHandler((s2, r2) =>
                            {
                                String msg = ((Valralix.RemotingUtils.CWkErr)((WkRemoteEventArgs)r2).Value.Data).Message;
                                this.ShowError(msg);
                                this._StorageArea = string.Empty;
                                this.m_GrafikAdapter.UpdateText(this.GetElement(CWKLNG.NOWKT("BD_BARCODE")), string.Empty);
                            }),
                            new EventHandler((s3, r3) =>
                            {
                                // Value may be null; the ?. then yields an empty text after the
                                // prefix.
                                String msg = CWKLNG.NOWKT("Exception: ") + ((WkObjectEventArgs)r3).Value?.ToString();
                                this.ShowError(msg);
                                this._StorageArea = string.Empty;
                                this.m_GrafikAdapter.UpdateText(this.GetElement(CWKLNG.NOWKT("BD_BARCODE")), string.Empty);
                            }),

                            stStorageArea,
                            this.NbaCode,
                            NlsgIst,
                            false,
                            VpeNumber
                        );
                    } else
                    {
                        //Eingegebener Lagerplatz nicht erlaubt
                        ShowError(CWKLNG.WKT_(76668));
                        // The dialog stays open after the rejected area, so scanning is enabled
                        // again.
                        AddScanListener(new WkScheduler<IWkScanResult>.ChangedEventHandler(OnProcessScanning));
                    }
                    
                }
                else
                {
                    DialogBeenden();
                }

            }
            catch (Exception ex)
            {
                // An exception while reading the box or starting the call is shown, and scanning
                // is re-enabled.
                this.ShowError(ex.Message);
                AddScanListener(new WkScheduler<IWkScanResult>.ChangedEventHandler(OnProcessScanning));
            }
        }

        public override void OnCancel(object sender, EventArgs e)
        {
            try
            {
                // IsWefromTour cancels at once. Otherwise a yes/no question is asked, worded by
                // vpeLhmNumber having length 5 or by NbaCode being 250. Only yes cancels; no
                // leaves the dialog open.
                if (IsWefromTour)
                {
                    this.DialogAbbrechen();
                }
                else if (vpeLhmNumber.Length == 5)
                {
                    this.ShowQuestion(CWKLNG.WKT_(76669),
                        (sja, rja) =>
                        {
                            this.DialogAbbrechen();
                        },
                        (snein, rnein) =>
                        { }
                    );
                }
                else
                {
                    if (NbaCode == 250)
                    {
                        this.ShowQuestion(CWKLNG.WKT_(76670),
                            (sja, rja) =>
                            {
                                this.DialogAbbrechen();
                            },
                            (snein, rnein) =>
                            { }
                        );
                    }
                    else
                    {
                        this.ShowQuestion(CWKLNG.WKT_(76671),
                            (sja, rja) =>
                            {
                                this.DialogAbbrechen();
                            },
                            (snein, rnein) =>
                            { }
                        );
                    }
                }
            }
            catch (Exception ex)
            {
                // If asking fails, the error is shown and the dialog is cancelled anyway.
                this.ShowError(ex.Message);
                this.DialogAbbrechen();
            }
        }

        public void DialogAbbrechen()
        {
            // Without a handler from DoModalNotBlocking, an error is shown and the page returns to
            // its parent with false, so no result is delivered.
            if (m_ModalEvent == null) {
                ShowError(LNG.DE(CWKLNG.WKT_(72958)));
                ((IWkModalDlg)this).ReturnToParent(false);
                return;
            }
            m_ModalEvent.Invoke(this, WkModalDlgResult.Cancel);
        }

        public void DialogBeenden()
        {
            // Same fallback as DialogAbbrechen, but a registered handler receives Ok.
            if (m_ModalEvent == null) {
                ShowError(LNG.DE(CWKLNG.WKT_(72958)));
                ((IWkModalDlg)this).ReturnToParent(false);
                return;
            }
            m_ModalEvent.Invoke(this, WkModalDlgResult.Ok);
        }

        /// <summary>
        /// Rejects only null or empty text; anything else passes, including spaces only.
        /// </summary>
        public static bool CheckAreaNumber(string areaNumber)
        {
            if (string.IsNullOrEmpty(areaNumber))
                return false;

            return true;
        }
        

        /// <summary>
        /// Explicit interface implementation that forwards to the base page; the two closing
        /// methods reach it through the cast to IWkModalDlg.
        /// </summary>
        bool IWkModalDlg.ReturnToParent(bool refreshDialog) {
            return base.ReturnToParent(refreshDialog);
        }
    }
}
