/*
 * Wraps the base language page so that closing it reports to a callback, and offers AuswahlSprache
 * to run the selection and apply the chosen language. The handler is supplied at construction
 * instead of through DoModalNotBlocking, which throws, and OnDestroy calls it with Ok. After the
 * page closes, the callback compares the INI language entry with the one captured beforehand; on a
 * change it loads INI_Layout_<language>.txt when that file exists in the application directory,
 * then sets and saves the new language entry.
 */
using System;

using Interfaces;
using PageBase;

using JalreRio;

namespace BusinessLogik {
	/// <summary>
	/// Language selection page.
	/// </summary>
	public class CMDEPagePrabordLanguage
		:CMDEPageLanguage, IWkModalDlg {
		private IWkModalDlgEventHandler m_ModalEvent;

		public  WkBasicDialog DoModalNotBlocking(IWkModalDlgEventHandler weiter) {
		    throw new WkException(LNG.DE(CWKLNG.WKT_(74700))+CWKLNG.COLONBL
		    		+LNG.DE(CWKLNG.WKT_(74701), GetType().Name));
		}

		public static CMDEPagePrabordLanguage ShowDialog(IWkGrafik grafikAdapter, IWkBasicDialog parent, IWkOs osAdapter, WkProperty iniLngConf, string lngSection, IWkModalDlgEventHandler weiter)
		{
			// LngSection is static, so it is set before the instance is built and is shared by
			// every instance.
			LngSection = lngSection;
			return new CMDEPagePrabordLanguage(grafikAdapter, parent, osAdapter, iniLngConf, weiter);
		}
		
		/// <summary>
		/// Constructor
		/// </summary>
		public CMDEPagePrabordLanguage (IWkGrafik grafikAdapter, IWkBasicDialog parent, IWkOs osAdapter, WkProperty iniLngConf, IWkModalDlgEventHandler weiter)
			:base (grafikAdapter, parent, osAdapter, iniLngConf) {
			TourenUtils.ClearSortimentBez();
			TourenUtils.ClearLademittel();
			m_ModalEvent = weiter;
		}

		public override void OnDestroy () {
			// The handler is invoked without a null check, so the one given to ShowDialog or the
			// constructor must not be null.
			m_ModalEvent(this, WkModalDlgResult.Ok);
		}

		public static void AuswahlSprache(IWkGrafik grafikAdapter, IWkBasicDialog parent) {
			string strLngOLD = CWKLNG.m_CurrentLanguage;
			WkProperty iniLngConf = WkProperty.MakeInstance(CWKLNG.NOWKT("INI_Layout.txt"));
			CMDEPagePrabordLanguage.ShowDialog(grafikAdapter, parent, MobileMain.GetOsAdapter(), iniLngConf, CWKLNG.NOWKT("Allgemein"),
			    delegate (IWkModalDlg s, WkModalDlgResult r)
			    {
			         string _strNewLanguage = WkSessionData.Instance.INI_Layout.GetString(CWKLNG.NOWKT("Allgemein"),
			    				 CWKLNG.NOWKT("Language"), CWKLNG.STANDARD);

				// The file name is built from the new language, e.g. a language value DE gives
				// INI_Layout_DE.txt; the language entry is set and saved even when that file does
				// not exist.
				if (_strNewLanguage != strLngOLD) {
					String _strFilManru = "INI_Layout_" + _strNewLanguage +".txt";
					if (WkFileUtils.Exists(WkEnvironment.Instance.GetApplicationDir()+_strFilManru)) {
						WkSessionData.Instance.INI_Layout.Set(WkProperty.MakeInstance(_strFilManru));
					}
					// Aenderung uebernehmen im INI-File
					WkSessionData.Instance.INI_Layout.Set(CWKLNG.NOWKT("Allgemein"), CWKLNG.NOWKT("Language"),
						_strNewLanguage);
					WkSessionData.Instance.INI_Layout.SaveThis();
				}
			});
		}
        bool IWkModalDlg.ReturnToParent(bool refreshDialog) { return base.ReturnToParent(refreshDialog);}

    }
}
