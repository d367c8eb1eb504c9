using System;
using System.Linq;
using System.Reflection;
using BusinessLogik;
using Interfaces;
using JalreRio;
using Tests.BusinessLogik;
using UITests;
using Xunit;
using static UITests.Screens;

namespace StopWalkTests
{
	/// <summary>
	/// Faults found by walking through the app on the phone: a unit from the office found by its scanned
	/// barcode at loading, the dashboard's activity chooser applying the activity, a load carrier
	/// booked in the stop's task tabs, a deposit code confirmed in its field and booked, and
	/// office messages each in its own inbox row.
	/// </summary>
	[Collection("Forms UI")]
	public class StopWalkTests : IClassFixture<PrabordDBFixture>, IDisposable
	{
		PrabordDlg m_Dashboard;
		readonly string m_strTourVorher = CBcSetup.Instance.m_strTourID, m_strTourPosVorher = CBcSetup.Instance.m_strTourPosID;
		readonly int m_iTourStatusVorher = CBcSetup.Instance.m_iTourStatus, m_nActivityVorher = ThreadData.Instance.m_nCurActivity;
		readonly PrabordDlg m_DashboardVorher = WkSessionData.Instance.m_PrabordDlg;
		readonly MobileMain m_MobileMainVorher = MobileMain.GetInstance();

		public void Dispose()
		{
			if (m_Dashboard != null)
			{
				CloseDashboard(m_DashboardVorher, m_MobileMainVorher);
				ThreadData.Instance.m_nCurActivity = m_nActivityVorher;
				CBcSetup.Instance.WriteSetup(string.Format("SETUP_AKTION = {0}", m_nActivityVorher));
			}
			CloseHost();
			CBcSetup.Instance.m_strTourID = m_strTourVorher;
			CBcSetup.Instance.m_strTourPosID = m_strTourPosVorher;
			CBcSetup.Instance.m_iTourStatus = m_iTourStatusVorher;
		}

		/// <summary>
		/// Loading: a unit the office sends as record 30 is found by its barcode scanned on
		/// the loading tab and marked loaded (its record 130 goes with the closed stop); scanned
		/// again, the message that it is loaded already shows on yellow.
		/// </summary>
		[Fact]
		public void UnitFromTheOfficeIsLoadedByItsScannedBarcode()
		{
			var adapter = Session();
			string stop = NewStop(out string tour);
			string ve = NewId("V"), barcode = (Guid.NewGuid().GetHashCode() & 0x7fffffff).ToString("D10");
			PrabordDB.Instance.m_Nachrichtenverarbeitung.NachrichtVerarbeiten(30, "BC1\t" + ve + "\t" + stop + "\t" + tour + "-9\t\t2\tPAL\tSchrauben\t" + barcode, '\t');
			var aufgaben = Arrive(adapter, Host, tour, stop);
			var laden = Tab<CLaden>(aufgaben);
			FormsTestPlatform.OnUiThread(() => aufgaben.Tabholder.Select(laden));

			FormsTestPlatform.OnUiThread(() => WkScheduler<CommonUtilities.IWkScanResult>.Instance.ScheduleData(new PriveVel.Utils.WkScanResult("", barcode, "")));

			Assert.Equal(200, QueryInt("VE_LADEN_STATUS", "SELECT VE_LADEN_STATUS FROM Versandeinheit WHERE VE_ID = ?", ve));

			FormsTestPlatform.OnUiThread(() => WkScheduler<CommonUtilities.IWkScanResult>.Instance.ScheduleData(new PriveVel.Utils.WkScanResult("", barcode, "")));
			var box = Assert.IsType<CWkMessageBox>(Current);
			string prefix = box.AutoID.TrimEnd("0123456789".ToCharArray());
			var message = Enumerable.Range(100, 200).Where(n => box.ExistsElement(prefix + n)).Select(n => box.GetElement(prefix + n))
				.OfType<PriveVel.WkLabel>().Single(label => label.Text.Contains(barcode));
			Assert.Equal(Xamarin.Forms.Color.FromRgb(255, 255, 64), message.BackgroundColor);
			Press(box, "OnOk");
		}

		/// <summary>
		/// Load carriers: a count booked for a carrier in the stop's task tabs is stored
		/// for the stop, and the tab is built anew with it.
		/// </summary>
		[Fact]
		public void LoadCarrierBookedInTheTaskTabsIsStoredAndShown()
		{
			var adapter = Session();
			string stop = NewStop(out string tour);
			int lm = 9000 + Environment.TickCount % 800;
			Execute("INSERT OR REPLACE INTO Lademittel (LM_ID, LM_BEZEICHNUNG, LM_KONTOFUEHRUNG) VALUES (?, 'Gitterbox', 'J')", lm);
			var aufgaben = Arrive(adapter, Host, tour, stop);
			var tab = Tab<CLademittel>(aufgaben);
			FormsTestPlatform.OnUiThread(() => aufgaben.Tabholder.Select(tab));

			TapRow(tab, "IDC_LADEMITTEL", lm.ToString());
			var edit = Assert.IsType<CLadeMittelBearb>(Current);
			Type(edit, "IDC_EDIT_ZU", "3");
			PressOk(edit);

			Assert.Equal(3, QueryInt("LMB_ANZ_GELADEN", "SELECT LMB_ANZ_GELADEN FROM Lademittelbewegungen WHERE LMB_LM_ID = ? AND LMB_TOURPOS_ID = ?", lm, stop));
			var fresh = Tab<CLademittel>(aufgaben);
			Assert.NotSame(tab, fresh);
			Assert.Same(fresh, aufgaben.Tabholder.GetAktuelleTabPage());
		}

		/// <summary>
		/// Load carriers: at a stop with no carrier booked yet, the carriers tab proposes
		/// the carrier that the stop's orders name, with the counts they load and unload there.
		/// </summary>
		[Fact]
		public void CarrierOfTheStopsOrdersIsProposedWithTheirCounts()
		{
			var adapter = Session();
			string stop = NewStop(out string tour), geladen = NewId("V"), entladen = NewId("V");
			int lm = 9000 + Environment.TickCount % 800;
			Execute("INSERT OR REPLACE INTO Lademittel (LM_ID, LM_BEZEICHNUNG, LM_KONTOFUEHRUNG) VALUES (?, 'Gitterbox', 'J')", lm);
			Execute("INSERT INTO Versandeinheit (VE_ID, VE_ID_TOURPOS_LADEN, VE_ID_TOURPOS_ENTLADEN, VE_PACK_ANZ, VE_LADEN_STATUS, VE_ENTLADEN_STATUS) VALUES (?, ?, ?, 1, 0, 0), (?, ?, ?, 1, 200, 0)", geladen, stop, tour + "-3", entladen, tour + "-1", stop);
			Execute("INSERT INTO Auftragsposition (AUPOS_AUPOSID, AUPOS_AUID, AUPOS_ID_TOURPOS_LADEN, AUPOS_ID_TOURPOS_ENTLADEN, AUPOS_PACK_ANZ, AUPOS_PACK_ART) VALUES (?, ?, ?, ?, 4, ?), (?, ?, ?, ?, 2, ?)",
				geladen + "/1", geladen, stop, tour + "-3", lm.ToString(), entladen + "/1", entladen, tour + "-1", stop, lm.ToString());
			CBcSetup.Instance.m_strTourID = tour;
			CBcSetup.Instance.m_strTourPosID = stop;
			CLademittel_2 tab = null;

			FormsTestPlatform.OnUiThread(() => tab = new CLademittel_2(adapter, Host(adapter), "LM", false, stop));

			Assert.Equal(4, QueryInt("LMB_ANZ_GELADEN", "SELECT LMB_ANZ_GELADEN FROM Lademittelbewegungen WHERE LMB_LM_ID = ? AND LMB_TOURPOS_ID = ?", lm, stop));
			Assert.Equal(2, QueryInt("LMB_ANZ_ENTLADEN", "SELECT LMB_ANZ_ENTLADEN FROM Lademittelbewegungen WHERE LMB_LM_ID = ? AND LMB_TOURPOS_ID = ?", lm, stop));
			FormsTestPlatform.OnUiThread(() => tab.Dispose());
		}

		/// <summary>
		/// Empties and services: at a fresh stop the empties tab is open; the crates and
		/// the service booked on their tabs finish each tab, the stop completes, and both go to the
		/// office with their quantities (records 132); the stop's status block (record 911) is closed.
		/// </summary>
		[Fact]
		public void EmptiesAndServiceBookedAtAStopFinishTheirTabsAndGoToTheOffice()
		{
			var adapter = Session();
			string stop = NewStop(out string tour), kiste = NewId("LG"), dienst = NewId("DL");
			Execute("INSERT INTO Artikel (ARTIKEL_ID, ARTIKEL_NAME_1, ARTIKEL_TYP) VALUES (?, 'Kiste', 1), (?, 'Aufbau', 3)", kiste, dienst);
			// an unloaded unit that asks for services at the stop
			Execute("INSERT INTO Versandeinheit (VE_ID, VE_ID_TOURPOS_LADEN, VE_ID_TOURPOS_ENTLADEN, VE_PACK_ANZ, VE_BARCODE, VE_LADEN_STATUS, VE_ENTLADEN_STATUS, VE_KENNZEICHEN3) VALUES (?, ?, ?, 1, '', 200, 100, 1)", NewId("V"), tour + "-1", stop);
			WithIni(WkSessionData.Instance.INI_Ablauf, "LademittelLeergut", () =>
			{
				Arrive(adapter, Host, tour, stop);
				Press(Assert.IsType<CEntladen>(OpenTab), "DieseAufgabeErledigt_GeheZuNaechstenOffeneAufgabe");
				Book(Assert.IsType<CLeergut>(OpenTab), kiste, 12);
				Press(OpenTab, "DieseAufgabeErledigt_GeheZuNaechstenOffeneAufgabe");
				Book(Assert.IsType<CDienstleistung>(OpenTab), dienst, 3);
				Press(OpenTab, "DieseAufgabeErledigt_GeheZuNaechstenOffeneAufgabe");

				var signature = Assert.IsType<CUnterschrift>(Current);
				Sign(signature);
				PressOk(signature);

				WaitFor(() => Records("132\t%\t" + stop + "\t%") >= 2);
				Assert.Equal(1, Records("132\t%\t1\t\t\t" + tour + "\t" + stop + "\t%\t" + kiste + "\t12\t%"));
				Assert.Equal(1, Records("132\t%\t0\t\t\t" + tour + "\t" + stop + "\t%\t" + dienst + "\t3\t%"));
				WaitFor(() => Records("911\t%\t" + tour + "\t" + stop + "\t%\t6") == 1);   // the stop's status block is closed
			}, ("Leergut", "1", "0"), ("Dienstleistung", "1", "0"), ("Lademittel", "0", "1"));
		}

		/// <summary>The tab the stop dialog shows.</summary>
		static object OpenTab => ((CAufgaben)Current.m_Parent).Tabholder.GetAktuelleTabPage();

		/// <summary>Books an article on an empties or services tab through its selection and quantity pages.</summary>
		static void Book(PageBase.CMDEPage tab, string article, int count)
		{
			Press(tab, "OnNeu");
			var auswahl = Assert.IsType<CAuswahlLeergut>(Current);
			TapRow(auswahl, "IDC_LEERGUT_LISTE", article);
			var edit = Assert.IsType<CLeergutBearb>(Current);
			FormsTestPlatform.OnUiThread(() => ((IWkStringItemContainer)edit.GetElement("IDC_ITEM_PICKER_GELADEN")).CurrentItemIndex = count);
			PressOk(edit);
			Press(auswahl, "OnFertig");
		}

		/// <summary>
		/// Returns: a return quantity entered in the unloading article list and its reason
		/// tapped are booked with that reason and lead back to the list (built anew) through the
		/// reason page, with no error box (the quantity page has closed itself by then).
		/// </summary>
		[Fact]
		public void ReturnReasonChosenForAnArticleLeadsBackToTheArticleList()
		{
			var adapter = Session();
			string stop = NewStop(out string tour), ve = NewId("V");
			Execute("INSERT INTO Versandeinheit (VE_ID, VE_ID_TOURPOS_LADEN, VE_ID_TOURPOS_ENTLADEN, VE_PACK_ANZ, VE_ARTIKEL_NR, VE_WAREN_BEZEICHNUNG, VE_LADEN_STATUS, VE_ENTLADEN_STATUS, VE_HINWEIS_ENTLADEN) VALUES (?, ?, ?, 10, 'BIER', 'Bier', 200, 0, '')", ve, tour + "-1", stop);
			Execute("INSERT OR IGNORE INTO VEStatus (VESTAT_ID, VESTAT_BEZEICHNUNG, VESTAT_KZ_LADEN, VESTAT_KZ_ENTLADEN) VALUES (777, 'Bruch', 0, 1)");
			CBcSetup.Instance.m_strTourID = tour;
			CBcSetup.Instance.m_strTourPosID = stop;
			var retouren = AUFTRAG_MENGEN_AENDERUNG.GetCreateEntladen(tour, stop);
			CArtikelinformation liste = null;
			FormsTestPlatform.OnUiThread(() => liste = CArtikelinformation.ShowDialog(adapter, Host(adapter), false, "", ve, 0, retouren, false, CArtikelinformation.Context.Editable, false));
			FormsTestPlatform.OnUiThread(() => liste.OnClickListItemHTML1(null, new WkStringArrEventArgs(ve)));
			PressOk(Assert.IsType<CMengeEingabe>(Current));
			var grund = Assert.IsType<CRetourenGrund>(Current);
			Func<int> boxes = () => Xamarin.Forms.Application.Current.MainPage.Navigation.ModalStack.Count(p => p.GetType().Name == "DialogPage");
			int vorher = boxes();

			FormsTestPlatform.OnUiThread(() => ((PriveVel.WkChooser)grund.GetElement("IDC_STATUS_777")).ShortPressCommand.Execute(null));

			var neu = Assert.IsType<CArtikelinformation>(Current);
			Assert.Equal(vorher, boxes());
			Assert.Equal(777, grund.StatusID);
			Assert.True(retouren.Exists(ve));
			FormsTestPlatform.OnUiThread(() => neu.Dispose());
		}

		/// <summary>
		/// Returns at a returns company: the whole unit cancelled from its article list, opened
		/// without a rack, is booked as a return of that unit and stored as unloaded; another unit
		/// without a rack at the stop stays open.
		/// </summary>
		[Fact]
		public void WholeUnitCancelledWithoutARackBooksOnlyThatUnit()
		{
			var adapter = Session();
			string stop = NewStop(out string tour), ve = NewId("V"), other = NewId("V");
			Execute("INSERT INTO Versandeinheit (VE_ID, VE_ID_TOURPOS_LADEN, VE_ID_TOURPOS_ENTLADEN, VE_PACK_ANZ, VE_PACK_ART, VE_GEBINDE_EINHEIT, VE_GEBINDE_ANZ, VE_ARTIKEL_NR, VE_BARCODE_GESTELL, VE_LADEN_STATUS, VE_ENTLADEN_STATUS) VALUES (?, ?, ?, 10, 'KRT', 'KRT', 10, 'BIER', '', 200, 0), (?, ?, ?, 4, 'KRT', 'KRT', 4, 'SAFT', '', 200, 0)", ve, tour + "-1", stop, other, tour + "-1", stop);
			Execute("INSERT OR IGNORE INTO VEStatus (VESTAT_ID, VESTAT_BEZEICHNUNG, VESTAT_KZ_LADEN, VESTAT_KZ_ENTLADEN) VALUES (777, 'Bruch', 0, 1)");
			CBcSetup.Instance.m_strTourID = tour;
			CBcSetup.Instance.m_strTourPosID = stop;
			WithIni(WkSessionData.Instance.INI_Ablauf, "Allgemein", () =>
			{
				CArtikelinformation liste = null;
				FormsTestPlatform.OnUiThread(() => liste = CArtikelinformation.ShowDialog(adapter, Host(adapter), false, "", ve, 0, AUFTRAG_MENGEN_AENDERUNG.GetCreateEntladen(tour, stop), false, CArtikelinformation.Context.Editable, false));
				FormsTestPlatform.OnUiThread(() => liste.DoModalNotBlocking((s, r) => s.ReturnToParent(true)));

				Press(liste, "OnGesamtstorno");
				var grund = Assert.IsType<CRetourenGrund>(Current);
				FormsTestPlatform.OnUiThread(() => ((PriveVel.WkChooser)grund.GetElement("IDC_STATUS_777")).ShortPressCommand.Execute(null));

				Assert.Equal(100, QueryInt("VE_ENTLADEN_STATUS", "SELECT VE_ENTLADEN_STATUS FROM Versandeinheit WHERE VE_ID = ?", ve));
				Assert.Equal(0, QueryInt("VE_ENTLADEN_STATUS", "SELECT VE_ENTLADEN_STATUS FROM Versandeinheit WHERE VE_ID = ?", other));
				var retouren = (AUFTRAG_MENGEN_AENDERUNG)typeof(CEntladen).GetField("m_Retouren", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
				Assert.True(retouren.Exists(ve));
			}, ("Firma", "LANRIRIO", "VALRALIX"));
		}

		/// <summary>
		/// Unloading at a returns company: a status chosen for a unit is stored as unloaded and
		/// the status page closes once, telling its caller once.
		/// </summary>
		[Fact]
		public void StatusChosenForAUnitAtAReturnsCompanyClosesThePageOnce()
		{
			var adapter = Session();
			string stop = NewStop(out string tour), ve = NewId("V");
			Execute("INSERT INTO Versandeinheit (VE_ID, VE_ID_TOURPOS_LADEN, VE_ID_TOURPOS_ENTLADEN, VE_PACK_ANZ, VE_LADEN_STATUS, VE_ENTLADEN_STATUS, VE_HINWEIS_ENTLADEN) VALUES (?, ?, ?, 1, 200, 0, '')", ve, tour + "-1", stop);
			Execute("INSERT OR IGNORE INTO VEStatus (VESTAT_ID, VESTAT_BEZEICHNUNG, VESTAT_KZ_LADEN, VESTAT_KZ_ENTLADEN) VALUES (777, 'Bruch', 0, 1)");
			CBcSetup.Instance.m_strTourID = tour;
			CBcSetup.Instance.m_strTourPosID = stop;
			WithIni(WkSessionData.Instance.INI_Ablauf, "Allgemein", () =>
			{
				int closed = 0;
				CVEStatusAuswahl page = null;
				FormsTestPlatform.OnUiThread(() => page = (CVEStatusAuswahl)CVEStatusAuswahl.ShowDialog(adapter, Host(adapter), ve, false, false, false, false).DoModalNotBlocking((s, r) => closed++));

				FormsTestPlatform.OnUiThread(() => ((PriveVel.WkChooser)page.GetElement("IDC_STATUS_777")).ShortPressCommand.Execute(null));

				Assert.Equal(1, closed);
				Assert.Equal(100, QueryInt("VE_ENTLADEN_STATUS", "SELECT VE_ENTLADEN_STATUS FROM Versandeinheit WHERE VE_ID = ?", ve));
			}, ("Firma", "LANRIRIO", "VALRALIX"));
		}

		/// <summary>
		/// Returns: a return booked at a stop whose earlier return was saved gets a running
		/// number of its own, so deleting it leaves the earlier return stored.
		/// </summary>
		[Fact]
		public void ReturnDeletedAfterReloadLeavesTheEarlierReturn()
		{
			Session();
			string stop = NewStop(out string tour), ve1 = NewId("V"), ve2 = NewId("V");
			Execute("INSERT INTO Versandeinheit (VE_ID, VE_ID_TOURPOS_LADEN, VE_ID_TOURPOS_ENTLADEN, VE_PACK_ANZ, VE_LADEN_STATUS, VE_ENTLADEN_STATUS) VALUES (?, ?, ?, 10, 200, 0), (?, ?, ?, 10, 200, 0)", ve1, tour + "-1", stop, ve2, tour + "-1", stop);
			var retouren = AUFTRAG_MENGEN_AENDERUNG.GetCreateEntladen(tour, stop);
			retouren.Add(2, "PAL", 777, ve1, "BIER");
			retouren.SaveInDB();

			retouren = AUFTRAG_MENGEN_AENDERUNG.GetCreateEntladen(tour, stop);
			retouren.Add(3, "PAL", 777, ve2, "BIER");
			retouren.SaveInDB();
			retouren.DeleteLfnr(retouren.Entries.Single(e => e.strVEID == ve2).VEID);

			Assert.True(AUFTRAG_MENGEN_AENDERUNG.GetCreateEntladen(tour, stop).Exists(ve1));
		}

		/// <summary>
		/// Photos: a ticked photo sent from the photo page makes sure of the camera folder
		/// itself, and no folder named after the "*.jpg" pattern appears in it.
		/// </summary>
		[Fact]
		public void PhotoSentLeavesNoFolderNamedAfterThePattern()
		{
			var adapter = Session();
			string camera = System.IO.Path.Combine(WkEnvironment.Instance.GetResidentWritableAppHome() + "/Foto/Camera"), pattern = System.IO.Path.Combine(camera, "*.jpg");
			System.IO.Directory.CreateDirectory(camera);
			if (System.IO.Directory.Exists(pattern))
				System.IO.Directory.Delete(pattern);
			System.IO.File.WriteAllBytes(System.IO.Path.Combine(camera, NewId("PRA_") + ".jpg"), new byte[] { 0xFF, 0xD8, 0xFF, 0xD9 });
			CFotoVerwaltung page = null;
			FormsTestPlatform.OnUiThread(() => page = CFotoVerwaltung.ShowDialog(adapter, Host(adapter), CFotoVerwaltung.FOTO_OBJECT_UNDEFINED, "", null));

			Press(page, "OnFotoSenden");
			Answer(0);

			Assert.False(System.IO.Directory.Exists(pattern));
			// the hint that tells how many photos went out, then back to the host page
			for (int i = 0; i < 50 && !Xamarin.Forms.Application.Current.MainPage.Navigation.ModalStack.Any(p => p.GetType().Name == "DialogPage"); i++)
				System.Threading.Thread.Sleep(200);
			Answer(0);
		}

		/// <summary>
		/// Activity change: an activity tapped in the dashboard's chooser becomes the
		/// driver's activity in the setup and goes to the office (record 211).
		/// </summary>
		[Fact]
		public void ActivityChosenOnTheDashboardIsApplied()
		{
			var adapter = Session();
			int id = 700000 + Environment.TickCount % 99999;
			Execute("INSERT INTO Aktion (AKTION_ID, AKTION_BEZ, AKTION_KENNZ_FAHRT, AKTION_KENNZ_KOMMENTAR) VALUES (?, 'Warten', 0, 0)", id);
			m_Dashboard = Dashboard(adapter);

			Press(m_Dashboard, "OnAktionAuswahl");
			var chooser = (PriveVel.WkChooser)Assert.IsType<CAktionAuswahl>(Current).GetElement("AKTION_" + id);
			FormsTestPlatform.OnUiThread(() => chooser.ShortPressCommand.Execute(null));

			Assert.Equal(id, QueryInt("SETUP_AKTION", "SELECT SETUP_AKTION FROM Setup"));
			Assert.Equal(1, Records("211\t%\t%\t%\t%\t" + id + "\t%"));   // time, position, device, activity
		}

		/// <summary>
		/// Checklists for an activity from a page's menu: the dashboard's item for an activity
		/// set in [Checklisten] MainMenue_Taetigkeiten, and the fiscal number page's item for the
		/// current activity, open that activity's checklist, whose answer goes out (record 401).
		/// </summary>
		[Fact]
		public void MenuItemOfAnActivityOpensItsChecklist()
		{
			var adapter = Session();
			int id = 800000 + Environment.TickCount % 99999;
			Execute("INSERT INTO Aktion (AKTION_ID, AKTION_BEZ, AKTION_KENNZ_FAHRT, AKTION_KENNZ_KOMMENTAR, AKTION_CHECK_ID) VALUES (?, 'Tanken', 0, 0, ?)", id, id);
			Execute("INSERT INTO Checks (CHECK_ID, CHECK_NAME, CHECK_BESCHREIBUNG, CHECK_TYP, CHECK_DATEN_TYP, CHECK_GRUPPEN_NAME, CHECK_REIHENFOLGE, CHECK_NAME_CHECKLISTE, CHECK_KENNZ_MUSSFELD, CHECK_VORBELEGUNG_WERT) VALUES (?, 'Reifen', '', ?, 1, '', 1, 'Tanken', 1, '')", id, id);
			WithIni(WkSessionData.Instance.INI_Ablauf, "Checklisten", () =>
			{
				m_Dashboard = Dashboard(adapter);
				AnswerChecklist(m_Dashboard, id);

				ThreadData.Instance.m_nCurActivity = id;
				CFiscalNrZertifikatQualitaet page = null;
				FormsTestPlatform.OnUiThread(() => page = CFiscalNrZertifikatQualitaet.ShowDialog(adapter, m_Dashboard));
				AnswerChecklist(page, id);
			}, ("MainMenue_Taetigkeiten", id.ToString(), ""));
			Assert.Equal(2, Records("401\t%\t" + id + "\t1\t%"));
		}

		/// <summary>Taps the page's menu item named for the activity and answers its checklist's question with yes.</summary>
		static void AnswerChecklist(PageBase.CMDEPage page, int id)
		{
			var menu = (System.Collections.ArrayList)typeof(PageBase.CMDEPage).GetField("m_MenueBar", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(page);
			var item = menu.Cast<IWkMenueElement[]>().Select(e => (IWkGrafikElement)e[0]).Single(e => e.Name == id.ToString());
			FormsTestPlatform.OnUiThread(() => ((Xamarin.Forms.ToolbarItem)item).Command.Execute(null));
			var checkliste = Assert.IsType<CCheckListe>(Current);
			FormsTestPlatform.OnUiThread(() => typeof(CCheckListe).GetMethod("OnJa", BindingFlags.NonPublic | BindingFlags.Instance)
				.Invoke(checkliste, new object[] { checkliste.GetElement(id + "_JA_0"), EventArgs.Empty }));
			PressOk(checkliste);
		}

		/// <summary>
		/// Deposit: a code typed into the deposit tab's field and confirmed with the
		/// keyboard's action key is booked for the stop by the tab's own add handler and listed;
		/// the tab stays open (it finishes only through its top button).
		/// </summary>
		[Fact]
		public void DepositCodeConfirmedInTheFieldIsBookedAndListed()
		{
			var adapter = Session();
			string stop = NewStop(out string tour), code = NewId("P");
			WithIni(WkSessionData.Instance.INI_Ablauf, "LademittelLeergut", () =>
			{
				var aufgaben = Arrive(adapter, Host, tour, stop);
				var pfand = Tab<CPfand>(aufgaben);
				FormsTestPlatform.OnUiThread(() => aufgaben.Tabholder.Select(pfand));
				var entry = ((Xamarin.Forms.Layout<Xamarin.Forms.View>)((Xamarin.Forms.ContentView)pfand.GetElement("IDC_TALLONNR")).Content).Children.OfType<Xamarin.Forms.Entry>().Single();
				Android.Widget.TextView native = null;
				FormsTestPlatform.OnUiThread(() => native = (Android.Widget.TextView)((Android.Views.ViewGroup)Xamarin.Forms.Platform.Android.Platform.CreateRendererWithContext(entry, PriveVel.Droid.WkActivity.Instance).View).GetChildAt(0));

				Type(pfand, "IDC_TALLONNR", code);
				FormsTestPlatform.OnUiThread(() => { entry.Focus(); native.OnEditorAction(Android.Views.InputMethods.ImeAction.Done); });

				Assert.Equal(1, QueryInt("ANZ", "SELECT COUNT(*) AS ANZ FROM VEBarcodesBewegungsDaten WHERE VEBEWEG_BARCODES_TOURPOSID = ? AND VEBEWEG_BARCODES_BARCODE = ?", stop, code));
				var tab = Assert.IsType<CPfand>(aufgaben.Tabholder.GetAktuelleTabPage());
				Assert.Contains(code, ((Xamarin.Forms.ListView)tab.GetElement("listview1")).ItemsSource.Cast<System.Data.DataRow>().Select(row => row[1].ToString()));
			}, ("BarcodeAufnehmen", "1", "0"));
		}

		/// <summary>
		/// Messages: two text messages from the office (record 300: 0 device, 1 the
		/// message's id, 2 the text) are two rows of the inbox; a tap on one marks it read and
		/// sends its read receipt (record 310) with its id; the menu's "all" view lists it, its
		/// "new" view only the unread one.
		/// </summary>
		[Fact]
		public void EachOfficeMessageIsItsOwnRowAndItsReceiptNamesIt()
		{
			var adapter = Session();
			long id = 4700000 + Environment.TickCount % 99999;
			PrabordDB.Instance.m_Nachrichtenverarbeitung.NachrichtVerarbeiten(300, "BC4711\t" + id + "\tRampe 3", '\t');
			PrabordDB.Instance.m_Nachrichtenverarbeitung.NachrichtVerarbeiten(300, "BC4711\t" + (id + 1) + "\tLadung pruefen", '\t');
			CPostEingang page = null;
			FormsTestPlatform.OnUiThread(() => page = CPostEingang.ShowDialog(adapter, Host(adapter), false, false));

			Assert.True(page.ExistsElement("PEID_" + (id + 1)));
			var row = (PriveVel.WkChooser)page.GetElement("PEID_" + id);
			FormsTestPlatform.OnUiThread(() => row.ShortPressCommand.Execute(null));

			Assert.True(TourenUtils.NachrichtIstGelesen(id));
			Assert.False(TourenUtils.NachrichtIstGelesen(id + 1));
			Assert.Equal(1, Records("310\t%\t" + id.ToString("D20") + "\t%"));
			// the menu's views: all messages, then the unread ones
			FormsTestPlatform.OnUiThread(() => ((CPostEingang)Current).OnRefreshAll(null, EventArgs.Empty));
			Assert.True(((CPostEingang)Current).ExistsElement("PEID_" + id));
			FormsTestPlatform.OnUiThread(() => ((CPostEingang)Current).OnRefreshNew(null, EventArgs.Empty));
			page = (CPostEingang)Current;
			Assert.False(page.ExistsElement("PEID_" + id));
			Assert.True(page.ExistsElement("PEID_" + (id + 1)));
			// the inbox that the menu rebuilt
			FormsTestPlatform.OnUiThread(() => Current.Dispose());
		}

		/// <summary>
		/// Unloading: a long press on a rack's row of the unloading tab (its web view, as the
		/// page's script reports it with the rack's barcode) opens the rack's articles.
		/// </summary>
		[Fact]
		public void LongPressOnARackRowInUnloadingOpensItsArticles()
		{
			var adapter = Session();
			string stop = NewStop(out string tour), rack = NewId("G");
			Execute("INSERT INTO Versandeinheit (VE_ID, VE_ID_TOURPOS_LADEN, VE_ID_TOURPOS_ENTLADEN, VE_PACK_ANZ, VE_BARCODE, VE_BARCODE_GESTELL, VE_LADEN_STATUS, VE_ENTLADEN_STATUS) VALUES (?, ?, ?, 1, '', ?, 200, 0)", NewId("V"), tour + "-1", stop, rack);
			var aufgaben = Arrive(adapter, Host, tour, stop);
			var entladen = Tab<CEntladen>(aufgaben);
			FormsTestPlatform.OnUiThread(() => aufgaben.Tabholder.Select(entladen));

			var web = (PriveVel.Controls.WkWebView)entladen.GetElement("IDC_ENTLADEN");
			FormsTestPlatform.OnUiThread(() => web.OnLongClick(web, new WkStringArrEventArgs(rack)));

			Assert.IsType<CArtikelinformation>(Current);
			// the tab's scan listener goes with the stop dialog
			FormsTestPlatform.OnUiThread(() => { Current.Dispose(); aufgaben.Dispose(); });
		}

		/// <summary>
		/// Unloading: at the target depot, where no racks are listed, a long press on a row
		/// of the unloading page opens nothing and the page stays.
		/// </summary>
		[Fact]
		public void LongPressOnARowInUnloadingAtTheTargetDepotOpensNothing()
		{
			var adapter = Session();
			NewStop(out string tour);
			string depot = tour + " -2", ve = NewId("V");
			Execute("INSERT INTO Tourstation (TOURPOS_ID, TOURPOS_TOURID, TOURPOS_LFNR, TOURPOS_STATUS, TOURPOS_KDNR, TOURPOS_KD_ART, TOURPOS_NAME1) VALUES (?, ?, 9, 0, 'L1', 'L', 'Depot')", depot, tour);
			Execute("INSERT INTO Versandeinheit (VE_ID, VE_ID_TOURPOS_LADEN, VE_ID_TOURPOS_ENTLADEN, VE_PACK_ANZ, VE_BARCODE, VE_BARCODE_GESTELL, VE_LADEN_STATUS, VE_ENTLADEN_STATUS) VALUES (?, ?, ?, 1, '', '', 200, 0)", ve, tour + "-1", depot);
			CBcSetup.Instance.m_strTourID = tour;
			CBcSetup.Instance.m_strTourPosID = depot;
			CEntladen entladen = null;
			FormsTestPlatform.OnUiThread(() => entladen = CEntladen.ShowDialog(adapter, Host(adapter), false, depot, false, CEntladen.AnzeigeModusListe.eStandard, 100));

			// the row's long press, as the list hands it on with the row's unit
			FormsTestPlatform.OnUiThread(() => typeof(CEntladen).GetMethod("OnLongClickTable", BindingFlags.NonPublic | BindingFlags.Instance)
				.Invoke(entladen, new object[] { entladen.GetElement("IDC_ENTLADEN"), new WkStringArrEventArgs(ve) }));

			Assert.Same(entladen, Current);
			FormsTestPlatform.OnUiThread(() => entladen.Dispose());
		}
	}
}
