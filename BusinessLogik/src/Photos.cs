/*
 * Manages the photos in the app's writable Foto/Camera directory. CFotoVerwaltung lists each file
 * as a numbered checkbox with a thumbnail, takes new photos through the OS adapter, deletes the
 * checked photos, and hands the checked photos on for sending. Element IDs CB_n and DATA_n, where
 * n counts from 0 without gaps, tie each checkbox to its thumbnail, and the thumbnail's text is
 * the key into a display-name table of PHOTO_DATA records. Sending moves each checked file into
 * the Foto temp directory, writes a record chosen by the object type, and then deletes the
 * unchecked files. Refreshing builds a fresh page with the same settings and disposes the old one;
 * CFotoVerwaltungModal adds a continuation that receives Ok or Cancel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using JalreRio;
using WkBase;

namespace BusinessLogik {
	/// <summary>
	/// Per-photo record built by InsertListPictures. File name, full path and directory come from
	/// the directory listing, iIndex is the n of the CB_n/DATA_n elements, and the object fields
	/// are filled only when a photo is sent for FOTO_OBJECT_CHECK_ID.
	/// </summary>
	public class PHOTO_DATA {
		public int iIndex;
		public string strDisplayName;
		public string strFileName;
		public string strFileNameFull;
		public string strDirectory;
		public string m_strObjektID;
		public int m_iObjektTyp;
		public string strObjektInfo;
		public string strWildcardExt;

		public PHOTO_DATA () {
			iIndex = 0;
		}
	 
	}

	/// <summary>
	/// Photo page that reports to a continuation instead of only returning to its parent, and that
	/// requires at least m_FotoCount checked photos before it sends.
	/// </summary>
	public class CFotoVerwaltungModal: CFotoVerwaltung, Interfaces.IWkModalDlg {

		private Interfaces.IWkModalDlgEventHandler m_ModalEvent;

		/// <summary>
		/// Builds the page synchronously on the UI thread, so dlg is assigned before it is
		/// returned; the caller then attaches the continuation with DoModalNotBlocking. This
		/// overload passes an empty object info.
		/// </summary>
		public static CFotoVerwaltungModal ShowDialog(Interfaces.IWkGrafik grafikAdapter, Interfaces.IWkBasicDialog parent, int iObjektTyp, string strObjektID, int count, bool defaultIsChecked) {
			CFotoVerwaltungModal dlg = null;
			grafikAdapter.RunOnUiThreadSync(() => { dlg = new CFotoVerwaltungModal(grafikAdapter, parent, iObjektTyp, "", strObjektID, count, defaultIsChecked); });
			return dlg;
		}

		public static CFotoVerwaltungModal ShowDialog(Interfaces.IWkGrafik grafikAdapter, Interfaces.IWkBasicDialog parent, int iObjektTyp, string strObjektInfo, string strObjektID, int count, bool defaultIsChecked) {
			CFotoVerwaltungModal dlg = null;
			grafikAdapter.RunOnUiThreadSync(() => { dlg = new CFotoVerwaltungModal(grafikAdapter, parent, iObjektTyp, strObjektInfo, strObjektID, count, defaultIsChecked); });
			return dlg;
		}

		public CFotoVerwaltungModal(Interfaces.IWkGrafik grafikAdapter, Interfaces.IWkBasicDialog parent, int iObjektTyp, string strObjektInfo, string strObjektID, int fotoCount, bool defaultIsChecked)
		: base(grafikAdapter, parent, iObjektTyp, strObjektInfo, strObjektID, fotoCount, defaultIsChecked, null) {}

		/// <summary>
		/// Must be called before the user can cancel or send; without a continuation, those paths
		/// show an error and fall back to ReturnToParent(false).
		/// </summary>
		public PageBase.WkBasicDialog DoModalNotBlocking(Interfaces.IWkModalDlgEventHandler weiter) {
			m_ModalEvent = weiter;
			return this;
		}

		/// <summary>
		/// The replacement page receives the same continuation, so a refresh keeps the link to the
		/// caller; FotoDataList is not passed on, and the base constructor receives null for it.
		/// </summary>
		public override void RefreshDialog() {
			CFotoVerwaltungModal dlg = new CFotoVerwaltungModal(this.m_Parent.m_GrafikAdapter, this.m_Parent, m_iObjektTyp, m_strObjektInfo, m_strObjektID, this.m_FotoCount, this.m_defaultIsChecked);
			dlg.m_ModalEvent = this.m_ModalEvent;
			this.Dispose();
		}

		//overridden virtual functions
		public override void OnCancel(Object sender, EventArgs args) {
			// Without a continuation, the user sees an error and the page returns without a
			// refresh; with one, the caller decides what happens. In both cases the page is
			// disposed afterwards.
			if (m_ModalEvent == null) {
				ShowError(LNG.DE(CWKLNG.WKT_(74182),this.GetType().Name));
                ((Interfaces.IWkModalDlg)this).ReturnToParent(false);
			} else {
				m_ModalEvent((Interfaces.IWkModalDlg)this, Interfaces.WkModalDlgResult.Cancel);
			}

			this.Dispose();
		}

		public override void OnFotoErstellenOderSenden(Object sender, EventArgs args) {
            // Takes the send path only when at least one picture is listed and the count reaches
            // m_FotoCount. For example, with m_FotoCount 3 and two listed pictures, a new photo is
            // taken instead.
            if (m_iPictureCount > 0 && m_iPictureCount >= m_FotoCount) {
                // Every required photo must also be checked. With three required and two checked,
                // the user is told how many are needed and nothing is sent.
                if (NumberOfCheckedFotos() < m_FotoCount) {
                    m_GrafikAdapter.ShowInformation(LNG.DE(CWKLNG.WKT_(11125)) + CWKLNG.BL + LNG.DE(CWKLNG.WKT_(77808),m_FotoCount));
                    return;
                }
                int iAnzSendeprozessUebergeben = 0;
                WkFileUtils.CreateDirectoryIfNotExist(ExtractPath(m_strPictureDir));
                string strBcId = CBcSetup.Instance.m_strBCID;
                var cur = MobileMain.GetOsAdapter().WaitCursor();
                // Submission runs inside the wait-cursor callback; the cursor is cancelled before
                // the result is shown, and the follow-up dialogs are posted through RunOnUiThread.
                cur.Start(LNG.DE(CWKLNG.WKT_(74535)) + CWKLNG.NOWKT(" ..."), 60, (s1, r1) => {
                    iAnzSendeprozessUebergeben = SubmitFotosToCommunicationModule(cur);
                    cur.Cancel();
                    MobileMain.GetOsAdapter().RunOnUiThread( () => {
                        // Unchecked files are deleted only when at least one photo was handed on,
                        // so a send that handed on nothing leaves the directory untouched.
                        if (iAnzSendeprozessUebergeben > 0) {
                            DeleteUncheckedFiles();
                        }
                        ShowMessageBoxHinweis(CWKLNG.WKT_(21904), LNG.DE(CWKLNG.WKT_(76571),iAnzSendeprozessUebergeben), CWKLNG.WKT_(22799), (s2, r2) => {
                            // Only a send that handed on at least one photo closes the page with
                            // result Ok; otherwise the page stays open after the message.
                            if (iAnzSendeprozessUebergeben > 0) {
                                if (m_ModalEvent == null) {
                                    ShowError(LNG.DE(CWKLNG.WKT_(74182), this.GetType().Name));
                                    ((Interfaces.IWkModalDlg)this).ReturnToParent(false);
                                } else {
                                    m_ModalEvent((Interfaces.IWkModalDlg)this, Interfaces.WkModalDlgResult.Ok);
                                }
                                Dispose();
                            }
                        });
                    });
                });
            } else {
                //Foto erstellen
                OnFotoErstellen(sender, args);
            }
		}

		/// <summary>
		/// Explicit interface implementation that forwards to the base ReturnToParent; the error
		/// paths above call it through the interface.
		/// </summary>
		bool Interfaces.IWkModalDlg.ReturnToParent(bool refreshDialog) {
			return base.ReturnToParent(refreshDialog);
		}
	}

	/// <summary>
	/// Photo list page for one object, identified by m_iObjektTyp and m_strObjektID, whose files
	/// live in the shared Foto/Camera directory.
	/// </summary>
	public class CFotoVerwaltung: PrabordBasePage {

		/// <summary>
		/// Object types; SubmitFotosToCommunicationModule chooses which record it writes by
		/// comparing m_iObjektTyp against these values.
		/// </summary>
		public static readonly int FOTO_OBJECT_UNDEFINED = 0;
		public static readonly int FOTO_OBJECT_VE_ID = 1;
		public static readonly int FOTO_OBJECT_TOURPOS_ID = 2;
		public static readonly int FOTO_OBJECT_TOUR_ID = 3;
		public static readonly int FOTO_OBJECT_CHECK_PRUEFERGEBNIS = 4;
		public static readonly int FOTO_OBJECT_CHECK_TAETIGKEIT = 5;
		public static readonly int FOTO_OBJECT_CHECK_ID = -1;

		/// <summary>
		/// Element ID prefixes: CB_n is the checkbox and DATA_n the thumbnail chooser of the n-th
		/// listed photo. The value of prefix starts every file name created by OnFotoErstellen, and
		/// DisplayName cuts that many characters off again.
		/// </summary>
		private static readonly string m_strCheckBoxPref = CWKLNG.NOWKT("CB_");
		private static readonly string m_strListenEintragPref = CWKLNG.NOWKT("DATA_");
		private static readonly string prefix = CWKLNG.NOWKT("PRA_");

		protected int m_iObjektTyp;
		protected string m_strObjektID;
		protected string m_strObjektInfo;
		/// <summary>
		/// Static, so every page shares it. It only grows, and holds the highest file number seen
		/// so far across both the camera and temp directories.
		/// </summary>
		private static int m_iLastFileNr = 0;
		protected string m_strPictureDir;

		private Interfaces.IWkImage m_ImgHandler;

		/// <summary>
		/// Number of entries built by InsertListPictures; together with m_FotoCount it decides
		/// between taking a photo and sending.
		/// </summary>
		protected int m_iPictureCount;
		/// <summary>
		/// Number of photos required; it is 1 unless the longer constructor sets it.
		/// </summary>
		protected int m_FotoCount;
		protected bool m_defaultIsChecked;

		//Hashtable mit Key = DisplayNane  und PHOTO_DATA
		private Hashtable m_FotoList = new Hashtable();

		/// <summary>
		/// Optional caller-supplied list that receives the PHOTO_DATA of each photo sent for
		/// FOTO_OBJECT_CHECK_ID; when it is null, nothing is collected.
		/// </summary>
		private List<PHOTO_DATA> FotoDataList;

		//constructor

		public static CFotoVerwaltung ShowDialog(Interfaces.IWkGrafik grafikAdapter, Interfaces.IWkBasicDialog parent, int iObjektTyp, string strObjektID, List<PHOTO_DATA> fotoDataList) {
			CFotoVerwaltung dlg = null;
			// Creates the page synchronously on the UI thread, so dlg is set when it is returned.
			grafikAdapter.RunOnUiThreadSync(() => { dlg = new CFotoVerwaltung(grafikAdapter, parent, iObjektTyp, strObjektID, fotoDataList); });
			return dlg;
		}

		/// <summary>
		/// Shorter constructor: one photo required, checkboxes checked by default, and object info
		/// left null. It does not create the directories; InsertListPictures later calls
		/// CreateDirectoryIfNotExist on the camera directory.
		/// </summary>
		public CFotoVerwaltung(Interfaces.IWkGrafik grafikAdapter, Interfaces.IWkBasicDialog parent, int iObjektTyp, string strObjektID, List<PHOTO_DATA> fotoDataList)
		: base(380, grafikAdapter, parent, true) {
			m_strPictureDir = WkEnvironment.Instance.GetResidentWritableAppHome() + CWKLNG.NOWKT("/Foto/Camera/*.jpg");
            FotoDataList = fotoDataList;
            m_FotoCount = 1;
			m_iObjektTyp = iObjektTyp;
			m_strObjektID = strObjektID;
			m_defaultIsChecked = true;

			InitializePage();
		}

		/// <summary>
		/// Creates Foto before Foto/Camera and then stores the settings. Every field must be set
		/// before InitializePage, which lists the pictures and reads m_defaultIsChecked.
		/// </summary>
		public CFotoVerwaltung(Interfaces.IWkGrafik grafikAdapter, Interfaces.IWkBasicDialog parent, int iObjektTyp, string strObjektInfo, string strObjektID, int fotoCount, bool defaultIsChecked, List<PHOTO_DATA> fotoDataList)
		: base(380, grafikAdapter, parent, true) {
            FotoDataList = fotoDataList;
            string strFotoDir = WkEnvironment.Instance.GetResidentWritableAppHome();
			if (!WkFileUtils.ExistsDirectory(strFotoDir + CWKLNG.NOWKT("/Foto"))) {
				WkFileUtils.CreateDirectory(strFotoDir + CWKLNG.NOWKT("/Foto"));
			}
			if (!WkFileUtils.ExistsDirectory(strFotoDir + CWKLNG.NOWKT("/Foto/Camera"))) {
				WkFileUtils.CreateDirectory(strFotoDir + CWKLNG.NOWKT("/Foto/Camera"));
			}
			m_strPictureDir = WkEnvironment.Instance.GetResidentWritableAppHome() + CWKLNG.NOWKT("/Foto/Camera/*.jpg");
			m_FotoCount = fotoCount;
			m_iObjektTyp = iObjektTyp;
			m_strObjektInfo = strObjektInfo;
			m_strObjektID = strObjektID;
			m_defaultIsChecked = defaultIsChecked;

			InitializePage();
		}


		/// <summary>
		/// One entry per photo in the camera directory (InsertListPictures / AddPhotoItem);
		/// take or send, refresh and delete from the menu.
		/// </summary>
		public override void InitializePage() {
			EnableBackButtonWithoutMessage();
			SetDefaultOrientationMode();

			SetTitel(LNG.DE(CWKLNG.WKT_(73725)));

			// This image handle is kept so that deleted photos can also be removed from its image
			// container.
			m_ImgHandler = m_GrafikAdapter.GetImage(PrabordIcons.IDI_FOTO);

			AddMenueBarItem(PrabordIcons.IDI_FOTO, VISIBLE, CWKLNG.NOWKT("OnFotoErstellenOderSenden"), new EventHandler(OnFotoErstellenOderSenden));
			AddMenueBarItem(PrabordIcons.IDI_REFRESH_EMB, VISIBLE, CWKLNG.NOWKT("OnAktualisieren"), new EventHandler(OnAktualisieren));
			AddMenueBarItem(PrabordIcons.IDI_LOESCHEN, VISIBLE, CWKLNG.NOWKT("OnFotoLoeschen"), new EventHandler(OnFotoLoeschen));

			// The returned count is what OnFotoErstellenOderSenden compares against m_FotoCount.
			m_iPictureCount = InsertListPictures();

			ResumePageLayout(RootElement);
		}

		/// <summary>
		/// Photos handed on for sending are moved here, and the file numbers found here also count
		/// when a new file number is chosen.
		/// </summary>
		public static string GetFotoTempDir() {
			return WkEnvironment.Instance.GetAppHomeFiles() + CWKLNG.NOWKT("Foto");
		}

		//event handlers
		public void OnFotoErstellen(Object sender, EventArgs args) {
			string wildcard = m_strPictureDir;
			int i = wildcard.LastIndexOf('/');
			string strWildcardExt = wildcard.Substring(i + 1, wildcard.Length - i - 1);
			strWildcardExt = strWildcardExt.Replace(CWKLNG.NOWKT("*"), "");
			strWildcardExt = strWildcardExt.Replace(CWKLNG.NOWKT("."), "");

			string strDestDir = wildcard.Substring(0, i + 1);
			WkFileUtils.CreateDirectoryIfNotExist(strDestDir);
			// Called for its side effect: scanning the camera directory raises the shared
			// m_iLastFileNr. Its return value is not needed, because the next scan returns the
			// updated maximum.
			GetLastFileNr(strDestDir, strWildcardExt);
			int iTmpLastFileNr = GetLastFileNr(GetFotoTempDir(), strWildcardExt);
			// The next number is one above the highest found in either directory. Camera files up
			// to _0003 and temp files up to _0005 give 6, which is stored back as the new maximum.
			if (++iTmpLastFileNr > m_iLastFileNr) {
				m_iLastFileNr = iTmpLastFileNr;
			}
			// For example, this gives PRA_ followed by the BCID, _0006 and .jpg. D4 pads the
			// number to four digits, but larger numbers keep all their digits.
			String filename = prefix + String.Format(CWKLNG.NOWKT("{0}_{1:D4}.{2}"), CBcSetup.Instance.m_strBCID, iTmpLastFileNr, strWildcardExt);
			int iMinkm = 50;
            int iFotoDrehen = WkSessionData.Instance.INI_Ablauf.GetInt(CWKLNG.NOWKT("Bilder"), CWKLNG.NOWKT("FotoDrehen"), 0);
			// OnFotoFinished runs when the capture is done; 50 and the FotoDrehen setting from the
			// Bilder section (default 0) are passed through to StartFoto.
			MobileMain.GetOsAdapter().StartFoto(strDestDir, filename, OnFotoFinished, iMinkm, iFotoDrehen);
		}

		private void OnFotoFinished(Object sender, EventArgs args) {
			// Counts every file in the camera directory, not only jpg files.
			int iAnzFotosImVerzeichnis = new DirectoryInfo(ExtractPath(m_strPictureDir)).GetFiles().Length;
			// Keeps taking photos until the directory holds m_FotoCount files: with 3 required and
			// 1 present, another capture starts. With m_FotoCount 1, the page always refreshes.
			if (m_FotoCount > 1 && iAnzFotosImVerzeichnis < m_FotoCount) {
                OnFotoErstellen(sender, args);
			} else {
				this.RefreshDialog();
			}
		}

		public void OnAktualisieren(Object sender, EventArgs args) {
			this.RefreshDialog();
		}

		public virtual void OnFotoErstellenOderSenden(Object sender, EventArgs args) {
			// Sends only when enough pictures are listed and the first checkbox exists; otherwise
			// a new photo is taken.
			if (m_iPictureCount > 0 && m_iPictureCount >= m_FotoCount) {
                if (ExistsElement(m_strCheckBoxPref + 0.ToString())) {
                    OnFotoSenden(sender, args);
                    return;
                }
			}
            OnFotoErstellen(sender, args);
		}

        /// <summary>
        /// Counts checked boxes from CB_0 upward, stopping at the first missing index or after 100
        /// boxes.
        /// </summary>
        public int NumberOfCheckedFotos() {
            int iCheckedFotos = 0;
            for (int iLoop = 0; iLoop < 100; iLoop++) {
                if (!ExistsElement(m_strCheckBoxPref + iLoop.ToString())) {
                    break;
                }
                Interfaces.IWkHasChecked CheckBox = (Interfaces.IWkHasChecked)GetElement(m_strCheckBoxPref + iLoop.ToString());
                if (CheckBox.Checked) {
                    iCheckedFotos++;
                }
            }
            return iCheckedFotos;
        }

		public void OnFotoSenden(Object sender, EventArgs args) {
			// A missing CB_0 means no photo is listed. If CB_0 is unchecked, the loop looks for
			// any other checked box up to CB_99 before asking for confirmation.
			if (!ExistsElement(m_strCheckBoxPref + 0.ToString())) {
				ShowInformation(CWKLNG.WKT_(75919));
				return;
			}
			Interfaces.IWkHasChecked CheckBox;
			CheckBox = (Interfaces.IWkHasChecked)GetElement(m_strCheckBoxPref + 0.ToString());
			if (!CheckBox.Checked) {
				bool bfound = false;
				for (int iLoop = 1; iLoop < 100; iLoop++) {
					if (!ExistsElement(m_strCheckBoxPref + iLoop.ToString())) {
						break;
					}
					CheckBox = (Interfaces.IWkHasChecked)GetElement(m_strCheckBoxPref + iLoop.ToString());
					if (CheckBox.Checked) {
						bfound = true;
						break;
					}
				}
				if (!bfound) {
					ShowInformation(CWKLNG.WKT_(75918));
					return;
				}
			}
			// After confirmation, this runs the same submit, delete-unchecked and message sequence
			// as the modal page. Here the page returns to its parent without a refresh once
			// anything was handed on, and declining does nothing.
			ShowQuestion(LNG.DE(CWKLNG.WKT_(73701)) + CWKLNG.CR + LNG.DE(CWKLNG.WKT_(75917)), (s, r) => {
				int iAnzSendeprozessUebergeben = 0;
				WkFileUtils.CreateDirectoryIfNotExist(ExtractPath(m_strPictureDir));
				string strBcId = CBcSetup.Instance.m_strBCID;
				var cur = MobileMain.GetOsAdapter().WaitCursor();
				cur.Start(LNG.DE(CWKLNG.WKT_(74535)) + CWKLNG.NOWKT(" ..."), 60, (s1, r1) => {
					iAnzSendeprozessUebergeben = SubmitFotosToCommunicationModule(cur);
					MobileMain.GetOsAdapter().RunOnUiThread( () => {
						if (iAnzSendeprozessUebergeben > 0) {
							DeleteUncheckedFiles();
						}
						ShowMessageBoxHinweis(CWKLNG.WKT_(21904), LNG.DE(CWKLNG.WKT_(76571),iAnzSendeprozessUebergeben), CWKLNG.WKT_(22799), (s2, r2) => {
							if (iAnzSendeprozessUebergeben > 0) {
								ReturnToParent(false);
							}
						});
					});
				});
			}, (s1, r2) => {} );
		}

		/// <summary>
		/// Deletes from disk and from the image container every listed photo whose box is
		/// unchecked, walking CB_0, CB_1 and so on until an index is missing. Both callers run it
		/// only after a send handed on photos, by which point the checked files have already been
		/// moved away.
		/// </summary>
		protected void DeleteUncheckedFiles() {
			int i = -1;
			while (++i >= 0) {
				if (!ExistsElement(m_strCheckBoxPref + i.ToString())) {
					break;
				}
				Interfaces.IWkHasChecked CheckBox;
				CheckBox = (Interfaces.IWkHasChecked)GetElement(m_strCheckBoxPref + i.ToString());
				if (!CheckBox.Checked) {
					Interfaces.IWkHasText TextBox = (Interfaces.IWkHasText)GetElement(m_strListenEintragPref + i.ToString());
					// The chooser text is the display name, which is the key into m_FotoList.
					PHOTO_DATA photo_data = (PHOTO_DATA)m_FotoList[TextBox.Text];
					WkFileUtils.DeleteFile(photo_data.strFileNameFull);
					m_ImgHandler.DeleteImgFromContainer(photo_data.strDirectory, photo_data.strFileName);
				}
			}
		}

        /// <summary>
        /// Walks the checked entries in index order, moves each existing file into GetFotoTempDir,
        /// and writes the record for the object type. It returns how many photos were handed on,
        /// which is 0 when no checked file still exists on disk.
        /// </summary>
        protected int SubmitFotosToCommunicationModule(JalreRio.IWkWaitCursor cur) {
            int iAnzSendeprozessUebergeben = 0;
			int i = -1;
			while (++i >= 0) {
				if (!ExistsElement(m_strCheckBoxPref + i.ToString())) {
					break;
				}
				Interfaces.IWkHasChecked CheckBox;
				CheckBox = (Interfaces.IWkHasChecked)GetElement(m_strCheckBoxPref + i.ToString());
				if (CheckBox.Checked) {
					if (ExistsElement(m_strListenEintragPref + i.ToString())) {
						Interfaces.IWkHasText TextBox = (Interfaces.IWkHasText)GetElement(m_strListenEintragPref + i.ToString());
						string strSrcDir = ExtractPath(m_strPictureDir);
						string filename = "";

						PHOTO_DATA photo_data = null;
						// A display name that is missing from m_FotoList leaves filename empty.
						if (m_FotoList.ContainsKey(TextBox.Text)) {
							photo_data = (PHOTO_DATA)m_FotoList[TextBox.Text];
							filename = photo_data.strFileNameFull;
						}

						if (WkFileUtils.Exists(filename)) {
							// The file is moved before any record is written; the records carry
							// only the bare file name and extension, not the path.
							WkFileUtils.MoveFile(filename, CFotoVerwaltung.GetFotoTempDir(), true);
							string wildcard = m_strPictureDir;
							int iDirSep = wildcard.LastIndexOf('/');
							// Whichever separator comes last wins, so both '/' and '\\' paths
							// yield the bare extension, such as jpg.
							if (iDirSep < wildcard.LastIndexOf(CWKLNG.NOWKT("\\"))) {
								iDirSep = wildcard.LastIndexOf(CWKLNG.NOWKT("\\"));
							}
							string strWildcardExt = wildcard.Substring(iDirSep + 1, wildcard.Length - iDirSep - 1);
							strWildcardExt = strWildcardExt.Replace(CWKLNG.NOWKT("*"), "");
							strWildcardExt = strWildcardExt.Replace(CWKLNG.NOWKT("."), "");
							// Check photos only collect their data in FotoDataList; no record is
							// written in this branch. Check types 1 and 2 attach the tour ID, type
							// 3 attaches the tour position ID, and any other type attaches an
							// empty string.
							if (m_iObjektTyp == CFotoVerwaltung.FOTO_OBJECT_CHECK_ID) {
								string strTourId = "";
								int iChkTyp = TourenUtils.GetCheckTyp(JalreRio.WkUtil.toInt(m_strObjektID));
								if (iChkTyp == 1 || iChkTyp == 2) {
									strTourId = CBcSetup.Instance.m_strTourID;
								} else if (iChkTyp == 3) {
									strTourId = CBcSetup.Instance.m_strTourPosID;
								}
								photo_data.m_strObjektID = m_strObjektID;
								// 4 is the value of FOTO_OBJECT_CHECK_PRUEFERGEBNIS.
								photo_data.m_iObjektTyp = 4;
								photo_data.strObjektInfo = strTourId;
								photo_data.strWildcardExt = strWildcardExt;
								if (FotoDataList != null) {
									FotoDataList.Add(photo_data);
								}
                                iAnzSendeprozessUebergeben++;
							} else if (m_iObjektTyp == CFotoVerwaltung.FOTO_OBJECT_CHECK_PRUEFERGEBNIS || m_iObjektTyp == CFotoVerwaltung.FOTO_OBJECT_CHECK_TAETIGKEIT) {
                                int iChkTyp = TourenUtils.GetCheckTyp(JalreRio.WkUtil.toInt(m_strObjektID));
                                string strCheckArt = "";
                                int iPosNr = -1;
                                string strObjektInfo = m_strObjektInfo;
                                // Object info is read as position;kind, so 12;AB gives position 12
                                // and kind AB. Without a ';' after the first character, the
                                // position stays -1 and the kind stays empty.
                                int iPos = strObjektInfo.IndexOf(';');
                                if (iPos > 0) {
                                    iPosNr = JalreRio.WkUtil.ToInt(JalreRio.StringUtils.Substring(strObjektInfo, 0, iPos));
                                    strCheckArt = JalreRio.StringUtils.Substring(strObjektInfo, iPos + 1);
                                }
                                CCheckListe.CheckListe_WriteSatzart401(JalreRio.WkUtil.ToInt(m_strObjektID), 1, "", iPosNr, strCheckArt, iChkTyp, "", "", "");
                                CCheckListe.CheckListe_WriteSatzart500(m_strObjektID, m_iObjektTyp, strCheckArt, photo_data.strFileName, strWildcardExt);
                                iAnzSendeprozessUebergeben++;
							} else {
								// VE and undefined objects get a 131 record, while tour and
								// tour-position objects get a 500 record. Only this branch updates
								// the wait-cursor text and calls Sleep(1500) for each photo.
								if (m_iObjektTyp == CFotoVerwaltung.FOTO_OBJECT_VE_ID || m_iObjektTyp == CFotoVerwaltung.FOTO_OBJECT_UNDEFINED) {
									PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart131(m_strObjektID, photo_data.strFileName, strWildcardExt);
								} else {
									PrabordDB.Instance.m_Nachrichtenverarbeitung.WriteSatzart500(m_strObjektID, m_iObjektTyp, "", photo_data.strFileName, strWildcardExt);
								}
								iAnzSendeprozessUebergeben++;
								cur.SetText(LNG.DE(CWKLNG.WKT_(76570) ,photo_data.strFileName));
								WkUtil.Sleep(1500);
							}
						}
					}
				}
            }
            return iAnzSendeprozessUebergeben;
		}

		/// <summary>
		/// Cleans and upper-cases the extension, then compares it with each file's upper-cased
		/// Extension. For files where the two differ, it reads the number after the last '_' of the
		/// name without extension (PRA_X_0005.jpg gives 5) and raises the static m_iLastFileNr. It
		/// returns that shared maximum, so when the directory cannot be read, the previous value is
		/// returned.
		/// </summary>
		private int GetLastFileNr(string strDestDir, string strWildcardExt) {
			strWildcardExt = strWildcardExt.Replace(CWKLNG.NOWKT("*"), "");
			strWildcardExt = strWildcardExt.Replace(CWKLNG.NOWKT("."), "");
			strWildcardExt = strWildcardExt.ToUpper();
			try {
				DirectoryInfo directoryInfo = new DirectoryInfo(strDestDir);
				FileInfo[] files = directoryInfo.GetFiles();
				for (int i = 0; i < files.Length; i++) {
					string strFileExt = files[i].Extension;
					strFileExt = strFileExt.ToUpper();
					if (strWildcardExt != strFileExt) {
						string strFileName = files[i].Name;
						int iExtPos = strFileName.LastIndexOf('.');
						if (iExtPos > -1) {
							strFileName = strFileName.Substring(0, iExtPos);
						}
						int iIndex = strFileName.LastIndexOf('_');
						if (iIndex > -1) {
							int iTmpFileNr = JalreRio.WkUtil.ToInt(strFileName.Substring(iIndex + 1));
							if (iTmpFileNr > m_iLastFileNr)
								m_iLastFileNr = iTmpFileNr;
						}
					}
				}
			} catch {
			}
			return m_iLastFileNr;
		}

		private void OnFotoLoeschen(Object sender, EventArgs args) {
			// After confirmation, deletes each checked photo that still exists on disk, counting
			// only actual deletions. The page is rebuilt only if at least one file was deleted,
			// and declining does nothing.
			ShowQuestion(CWKLNG.WKT_(73703), (s, r) => {
				int iAnzGeloescht = 0;
				for (int iFotoIdx = 0; iFotoIdx >= 0; iFotoIdx++) {
					if (!ExistsElement(m_strCheckBoxPref + iFotoIdx.ToString())) {
						break;
					}
					Interfaces.IWkHasChecked CheckBox;
					CheckBox = (Interfaces.IWkHasChecked)GetElement(m_strCheckBoxPref + iFotoIdx.ToString());
					if (CheckBox.Checked) {
						if (ExistsElement(m_strListenEintragPref + iFotoIdx.ToString())) {
							Interfaces.IWkGrafikElement thisElement = null;
							thisElement = GetElement(m_strListenEintragPref + iFotoIdx.ToString());
							PHOTO_DATA photo_data = (PHOTO_DATA)m_FotoList[((Interfaces.IWkHasText)thisElement).Text];
							string filename = photo_data.strFileNameFull;
							if (WkFileUtils.Exists(filename)) {
								WkFileUtils.DeleteFile(filename);
								m_ImgHandler.DeleteImgFromContainer(photo_data.strDirectory, photo_data.strFileName);
								iAnzGeloescht++;
							}
						}
					}
				}
				ShowMessageBoxHinweis(CWKLNG.WKT_(21904), LNG.DE(CWKLNG.WKT_(75915), iAnzGeloescht),  CWKLNG.WKT_(22799) , (s2, r2) => {
					if (iAnzGeloescht > 0) {
						this.RefreshDialog();
					}
				});
			}, (s1, r2) => {} );
		}

		/// <summary>
		/// Rebuilds the page with the current settings, which lists the directory again, and then
		/// disposes this page.
		/// </summary>
		public override void RefreshDialog() {
			CFotoVerwaltung dlg = new CFotoVerwaltung(this.m_Parent.m_GrafikAdapter, this.m_Parent, m_iObjektTyp, m_strObjektInfo, m_strObjektID, m_FotoCount, m_defaultIsChecked, FotoDataList);
			this.Dispose();
		}

		/// <summary>
		/// Cuts the name at the first '.', then drops as many leading characters as prefix has if
		/// the name is longer: PRA_X_0006.jpg gives X_0006. Names that do not start with PRA_ lose
		/// their first four characters too. The result is the key into m_FotoList.
		/// </summary>
		private static string DisplayName(string filename) {
			if (string.IsNullOrEmpty(filename)) {
				return "";
			}
			int i = filename.IndexOf('.');
			if (i > 0) {
				filename = JalreRio.StringUtils.Substring(filename, 0, i);
			}
			if (filename.Length > prefix.Length) {
				filename = JalreRio.StringUtils.Substring(filename, prefix.Length);
			}
			return filename;
		}

		/// <summary>
		/// Adds one row: a separator line, a spacer, checkbox CB_n, another spacer, and the
		/// thumbnail chooser DATA_n, where n is pData.iIndex. The checkbox is icon-sized and 1.2
		/// times as high as wide, and the thumbnail is requested at that width. On XForm the
		/// chooser takes the full size and forces a popup.
		/// </summary>
		private void AddPhotoItem(PHOTO_DATA pData) {
			AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);
			AddLabel(AutoID, BelowPreviousElement, null, "   ", NullWkEventHandler);
            Interfaces.WkElementProperties chkProperties = Interfaces.WkElementProperties.CreateSizeKeepAspectRatio(0.1, 0.1);
            chkProperties = Interfaces.WkElementProperties.CreatePx(JalreRio.WkEnvironment.Instance.PreferredIconSize, (int)(JalreRio.WkEnvironment.Instance.PreferredIconSize * 1.2));
            Interfaces.IWkHasChecked CheckBox = (Interfaces.IWkHasChecked)AddCheckBox(m_strCheckBoxPref + pData.iIndex.ToString(), LocateRightOfPreviousElement, chkProperties, CWKLNG.NOWKT("\n\n     "), new WkEventHandler(OnClickCheckbox));
			CheckBox.Checked = m_defaultIsChecked;
			AddLabel(AutoID, LocateRightOfPreviousElement, null, " ", NullWkEventHandler);

			Interfaces.WkElementProperties imgSizeProperties = null;
			if (WkEnvironment.Instance.IsXForm) {
				Interfaces.WkElementProperties imgProperties = Interfaces.WkElementProperties.CreateSize(1);
				imgProperties.ChooserSetting = new Interfaces.WkChooserSetting {
	                ChooserStyle = Interfaces.WkChooserStyle.ForcePopup,
	            };

				AddChooser(m_strListenEintragPref + pData.iIndex.ToString(), LocateRightOfPreviousElement, imgProperties, m_GrafikAdapter.GetImage(pData.strDirectory, pData.strFileName, chkProperties.width, false), pData.strDisplayName, null, new WkEventHandler(OnClickChooser));
			} else {
				AddChooser(m_strListenEintragPref + pData.iIndex.ToString(), LocateRightOfPreviousElement, imgSizeProperties, m_GrafikAdapter.GetImage(pData.strDirectory, pData.strFileName, chkProperties.width, false), pData.strDisplayName, null, new WkEventHandler(OnClickChooser));
			}
		}

		/// <summary>
		/// Lists every file in the camera directory in the order GetFiles returns, numbering
		/// entries 0, 1 and so on, so the CB_n/DATA_n loops elsewhere can stop at the first gap. A
		/// file whose display name is already in m_FotoList gets a row but leaves the earlier table
		/// entry in place. Any exception ends the listing, and the count so far is returned.
		/// </summary>
		private int InsertListPictures() {
			int iPicIndex = 0;
			PHOTO_DATA photo_data = null;
			string strWildcard = ExtractPath(m_strPictureDir);
			WkFileUtils.CreateDirectoryIfNotExist(strWildcard);
			try {
				DirectoryInfo directoryInfo = new DirectoryInfo(strWildcard);
				FileInfo[] files = directoryInfo.GetFiles();
				for (int i = 0; i < files.Length; i++) {
					photo_data = new PHOTO_DATA();
					photo_data.strFileName = files[i].Name;
					photo_data.strDisplayName = CFotoVerwaltung.DisplayName(files[i].Name);
					photo_data.strFileNameFull = files[i].FullName;
					photo_data.strDirectory = files[i].DirectoryName;
					photo_data.iIndex = iPicIndex;
					AddPhotoItem(photo_data);
					iPicIndex++;
					if (!m_FotoList.ContainsKey(photo_data.strDisplayName)) {
						m_FotoList.Add(photo_data.strDisplayName, photo_data);
					}
				}
				AddLine(AutoID, BelowPreviousElement, NullWkEventHandler);
			} catch {
			}
			return iPicIndex;
		}

		//overridden virtual functions
		public override void OnCancel(Object sender, EventArgs args) {
			// This page returns with a refresh, unlike the modal page and the viewer.
			ReturnToParent(true);
		}

		//private
		private void OnClickCheckbox(Object sender, EventArgs args) {
		}

		private void OnClickChooser(Object sender, EventArgs args) {
			Interfaces.IWkChooser chooser = (Interfaces.IWkChooser) sender;
			// The chooser's text, the display name, gives the full path. A garbage collection is
			// forced before the viewer opens, and the viewer's continuation simply returns it to
			// this page.
			string strFileName = ((PHOTO_DATA)m_FotoList[((Interfaces.IWkHasText)chooser).Text]).strFileNameFull;
			System.GC.Collect();
			BusinessLogik.CFotoViewer.ShowDialog(m_GrafikAdapter, this, strFileName).DoModalNotBlocking((s, r) => s.ReturnToParent(false));
		}

		protected static string ExtractPath(string path) {
			if (string.IsNullOrEmpty(path))
				return path;

			path = path.Trim(); //remove leading and trailing spaces
			int dirSepPos = path.LastIndexOf('/');
			if (dirSepPos < path.LastIndexOf(CWKLNG.NOWKT("\\"))) {
				dirSepPos = path.LastIndexOf(CWKLNG.NOWKT("\\"));
			}
			if (dirSepPos == path.Length - 1)
				return path;
			path = path.Substring(0, dirSepPos + 1);
			return path;
		}
	}
}
