using System;
using System.Collections.Generic;
using PageBase;
using JalreRio;
using System.Data;
using DialogUtilities;
using System.Threading.Tasks;

namespace Interfaces
{
    /// <summary>
    /// Interface für den internen Anzeigemanager
    /// </summary>
    public interface IWkGrafik : IWkHasAddView, IDisposable
    {

        /// <summary>
        /// Berechnet die Höhe eines Elementes
        /// </summary>
        /// <param name="text">Der Text</param>
        /// <param name="props">Die Elementeigenschaften</param>
        /// <returns></returns>
        int MeasureHeight(string text, WkElementProperties props);

        /// <summary>
        /// Berechnet die Breite eines Elementes
        /// </summary>
        /// <param name="text">Der Text</param>
        /// <param name="props">Die Elementeigenschaften</param>
        /// <returns></returns>
        int MeasureWidth(string text, WkElementProperties props);

        /// <summary>
        /// Berechnet die Breite eines Buttons
        /// </summary>
        /// <param name="text">Der Text</param>
        /// <param name="props">Die Elementeigenschaften</param>
        /// <returns></returns>
        int MeasureButtonWidth(string text, WkElementProperties props);

        /// <summary>
        /// Berechnet die Höhe eines Buttons
        /// </summary>
        /// <param name="text">Der Text</param>
        /// <param name="props">Die Elementeigenschaften</param>
        /// <returns></returns>
        int MeasureButtonHeight(string text, WkElementProperties props);

        /// <summary>
        /// Kann denn der Main-Thread benutzt werden?
        /// </summary>
        /// <returns> Ist der Main-Thread gültig </returns>
        bool IamUiThread();

		/// <summary>
		/// Queues the action on the UI thread and returns without waiting.
		/// </summary>
		void RunOnUiThread(Action process);

		/// <summary>
		/// Blocks until the action has run on the UI thread; calling it from the UI thread itself
		/// can deadlock.
		/// </summary>
		void RunOnUiThreadSync(Action process);

		/// <summary>
		/// erzeugt für den Dialog einen leeren containerbereich
		/// </summary>
		void ClearContainer();

		/// <summary>
		/// gibt das unter einem einheitlichen Namen vorgehaltene Grafikelement zurück
		/// </summary>
		/// <param name="name">Name des Controlls</param>
		/// <returns></returns>
		IWkGrafikElement GetElement(string name);

		/// <summary>
		/// Löscht das Element aus der Liste aller Elemente
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		bool RemoveElement(string name);

		/// <summary>
		/// gibt das zu einem Filenamen zugehörige Image zurück
		/// </summary>
		/// <param name="filename"></param>
        /// <returns></returns>
        IWkImage GetImage(string filename);

		/// <summary>
		/// gibt das zu einem Filenamen zugehörige Image zurück
		/// </summary>
		/// <param name="path"></param>
		/// <param name="filename"></param>
        /// <returns></returns>
        IWkImage GetImage(string path, string filename);

        /// <summary>
        /// gibt das zu einem Filenamen zugehörige Image zurück
        /// </summary>
        /// <param name="path"></param>
        /// <param name="filename"></param>
        /// <returns></returns>
        IWkImage GetImage(string path, string filename, double resizeFactor);

		/// <summary>
		/// gibt das zu einem Filenamen zugehörige Image zurück
		/// </summary>
		/// <param name="path"></param>
		/// <param name="filename"></param>
        /// <returns></returns>
        IWkImage GetImage(string path, string filename, double resizeFactor, bool doCache);

        /// <summary>
        /// gibt das zu einem Filenamen zugehörige Image zurück
        /// </summary>
        /// <param name="path"></param>
        /// <param name="filename"></param>
        /// <returns></returns>
        IWkImage GetImage(string path, string filename, int maxImageSize);

        /// <summary>
        /// gibt das zu einem Filenamen zugehörige Image zurück
        /// N.B. Aufgrund der Bauart der Methoden ist zu empfehlen, das Cache-Flag standardmässig auf true zu setzen!
        /// </summary>
        /// <param name="path"></param>
        /// <param name="filename"></param>
        /// <param name="doCache"></param>
        /// <returns></returns>
        IWkImage GetImage(string path, string filename, int maxImageSize, bool doCache);

		/// <summary>
		/// Zeigt die im WkMenuBar eingestellen Funkionsbuttons an angezeigt/ausgeblendet
		/// </summary>
		/// <param name="b"></param>
		void ShowWkMenueBar(bool b);

		/// <summary>
		/// erzeugt ein Layoutelement für den spezifischen Pageobjekttyp
		/// </summary>
		/// <returns></returns>
		object CreateLayout(bool ScrollLayout);

		/// <summary>
		/// Bringt den Dialog in den Vordergrund und erzeugt ihn, falls er noch nicht erzeugt wurde
		/// </summary>
		void BringToFront();

		/// <summary>
		/// Die Elemente des mit Create()) erzeugten Dialogs neu zeichnen lassen.
		/// </summary>
		void RequestInvalidate();

		/// <summary>
		/// Es wird auf filename../Grafik ein Verzeichnis für WkMenuBar erzeugt.
		/// Diese Bilder werden benutzt um Bilder am unteren Bildschirmrand anzeigen zu können.
		/// </summary>
		/// <param name="filename">Datei im importordner</param>
		/// <returns></returns>
		bool ExportImageIfNotExists(string filename);

		/// <summary>
		/// Es wird auf filename../Anhang ein Verzeichnis für WkMenuBar erzeugt.
		/// Diese Bilder werden benutzt um Bilder am unteren Bildschirmrand anzeigen zu können.
		/// </summary>
		/// <param name="filename">Datei im importordner</param>
		/// <returns></returns>
		bool ExportImgAttachmentIfNotExists(string filename);

		/// <summary>
		/// Kopiert ein Bild des von der Kamera erzeugten Typs ins Anhang-Verzeichnis um (so im MDR für spätere Verwendung)
		/// </summary>
		/// <returns><c>true</c>, wenn there was successfu, <c>false</c> on error</returns>
		/// <param name="srcfile">Srcfile.</param>
		/// <param name="dstfile">Dstfile.</param>
		bool CopyImageJPG(string srcfile, string dstfile, int maxsize);

		/// <summary>
		/// Startet eine Activity mit dieser URL. Jede URL ist legal:
		/// file://, http://, https://, swyx:// usw.
		/// Es ist sinnvoll, file wenn möglich in Anführungszeichen einzuschliessen,
		/// wegen der Sonderzeichen im Filenamen! Wird aber hier entfernt weil das in
		/// Web-Browsers nicht funktioniert.
		/// </summary>
		/// <param name="url">The file: could look like this:
		///   file:///storage/emulated/0/testpu/Anhang/2014-09-01_17-56-10.jpg
		/// or use https
		///   https://orf.at
		/// </param>
		/// <returns>true, wenn alle activity-Optinoen enthalten waren.</returns>
		bool OpenURLWithType(string url, string type);

		/// <summary>
		/// Siehe Definition in Abstract Class
		/// </summary>
		/// <param name="viewTop">View top.</param>
		/// <param name="viewBaseline">View baseline.</param>
		/// <param name="viewBottom">View bottom.</param>
		void GetWindowMargins(out int viewTop, out int viewBaseline, out int viewBottom);

		/// <summary>
		/// setzt den Namen des Dialogfenster-Titels
		/// </summary>
		/// <param name="text"></param>
		void SetTitel(WkElementContent text);

		/// <summary>
		/// fügt dem übergebenen Layout einen Button unter Verwendung des im WkElementProperties angegebenen
		/// ggf. sizefaktors (width, height) hinzu
		/// </summary>
		/// <param name="name">Name eines ggf. einheitlichen Controlls</param>
		/// <param name="text">Der anzuzeigende Text</param>
		/// <param name="onclick">Der Event-Hndler für das Klick-Event</param>
		/// <param name="layoutRules"> die Anordnungsregel</param>
		/// <param name="size">Faktor für die Grösse des Elementes</param>
		/// <returns></returns>
        IWkGrafikElement AddButton(string name, WkElementContent text, WkEventHandler onclick, LayoutRuleList layoutRules, LayoutRuleList layoutRulesLandscape, WkElementProperties size);

		/// <summary>
		/// fügt dem übergebenen Layout einen Button des Typs Password unter Verwendung des im WkElementProperties
		/// angegebenen ggf. sizefaktors (width, height) hinzu
		/// </summary>
		/// <param name="name">Name eines ggf. einheitlichen Controlls</param>
		/// <param name="text">Der anzuzeigende Text</param>
		/// <param name="onclick">Der Event-Hndler für das Klick-Event</param>
		/// <param name="layoutRules"> die Anordnungsregel</param>
		/// <param name="size">Faktor für die Grösse des Elementes</param>
		/// <returns></returns>
        IWkGrafikElement AddPassword(string name, WkElementContent text, WkEventHandler onclick, LayoutRuleList layoutRules, LayoutRuleList layoutRulesLandscape, WkElementProperties size);

		/// <summary>
		/// fügt dem übergebenen Layout einen Edittext unter Verwendung des im WkElementProperties angegebenen
		/// ggf. sizefaktors (width, height) hinzu
		/// </summary>
		/// <param name="name">Name eines ggf. einheitlichen Controlls</param>
		/// <param name="text">Der anzuzeigende Text</param>
		/// <param name="onclick">Der Event-Hndler für das Klick-Event</param>
		/// <param name="layoutRules"> die Anordnungsregel</param>
		/// <param name="size">Faktor für die Grösse des Elementes</param>
		/// <returns></returns>
        IWkGrafikElement AddEditText(string name, WkElementContent text, WkEventHandler onclick, LayoutRuleList layoutRules, LayoutRuleList layoutRulesLandscape, WkElementProperties size);

		/// <summary>
		/// fügt dem übergebenen Layout einen Textlabel unter Verwendung des im WkElementProperties angegebenen
		/// ggf. sizefaktors (width, height) hinzu
		/// </summary>
		/// <param name="name">Name eines ggf. einheitlichen Controlls</param>
		/// <param name="text">Der anzuzeigende Text</param>
		/// <param name="onclick">Der Event-Hndler für das Klick-Event</param>
		/// <param name="layoutRules"> die Anordnungsregel</param>
		/// <param name="size">Faktor für die Grösse des Elementes</param>
		/// <returns></returns>
        IWkGrafikElement AddLabel(string name, WkElementContent text, WkEventHandler onclick, LayoutRuleList layoutRules, LayoutRuleList layoutRulesLandscape, WkElementProperties size);

		/// <summary>
		/// fügt dem übergebenen Layout einen Textlabel des Typs Kategorie unter Verwendung des im WkElementProperties angegebenen
		/// ggf. sizefaktors (width, height) hinzu
		/// </summary>
		/// <param name="name">Name eines ggf. einheitlichen Controlls</param>
		/// <param name="text">Der anzuzeigende Text</param>
		/// <param name="layoutRules"> die Anordnungsregel</param>
		/// <param name="size">Faktor für die Grösse des Elementes</param>
		/// <returns></returns>
        IWkGrafikElement AddCategory(string name, WkElementContent text, LayoutRuleList layoutRules, LayoutRuleList layoutRulesLandscape, WkElementProperties size);

		/// <summary>
		/// fügt dem übergebenen Layout ein Checkbox unter Verwendung des im WkElementProperties angegebenen
		/// ggf. sizefaktors (width, height) hinzu
		/// </summary>
		/// <param name="name">Name eines ggf. einheitlichen Controlls</param>
		/// <param name="text">Der anzuzeigende Text</param>
		/// <param name="onclick">Der Event-Hndler für das Klick-Event</param>
		/// <param name="layoutRules"> die Anordnungsregel</param>
		/// <param name="size">Faktor für die Grösse des Elementes</param>
		/// <returns></returns>
        IWkGrafikElement AddCheckBox(string name, WkElementContent text, WkEventHandler onclick, LayoutRuleList layoutRules, LayoutRuleList layoutRulesLandscape, WkElementProperties size);

		/// <summary>
		/// fügt dem übergebenen Layout ein Combobox unter Verwendung des im WkElementProperties angegebenen
		/// ggf. sizefaktors (width, height) hinzu
		/// </summary>
		/// <param name="name">Name eines ggf. einheitlichen Controlls</param>
		/// <param name="text">Der anzuzeigende Text</param>
		/// <param name="onclick">Der Event-Hndler für das Klick-Event</param>
		/// <param name="layoutRules"> die Anordnungsregel</param>
		/// <param name="size">Faktor für die Grösse des Elementes</param>
		/// <returns></returns>
        IWkGrafikElement AddComboBox(string name, WkElementContent text, WkEventHandler onclick, LayoutRuleList layoutRules, LayoutRuleList layoutRulesLandscape, WkElementProperties size);

		/// <summary>
		/// fügt dem übergebenen Layout einen HTML-Block unter Verwendung des im WkElementProperties angegebenen
		/// ggf. sizefaktors (width, height) hinzu, bzw wenn nicht vorgesehen, wird der WkwebView mit der Breite
		/// des Android-Fensters und der Höhe FILL_PARENT angezeigt.
		/// </summary>
		/// <param name="name">Name eines ggf. einheitlichen Controlls</param>
		/// <param name="html">Der Quelltext</param>
		/// <param name="onclick">Der Event-Hndler für das Klick-Event</param>
		/// <param name="layoutRules"> die Anordnungsregel</param>
		/// <param name="size">Faktor für die Grösse des Elementes</param>
		/// <returns></returns>
        IWkGrafikElement AddHtml(string name, WkHtmlElement html, WkEventHandler onclick, LayoutRuleList layoutRules, LayoutRuleList layoutRulesLandscape, WkElementProperties size);

		/// <summary>
		/// fügt dem übergebenen Layout einen Webview unter Verwendung des im WkElementProperties angegebenen
		/// ggf. sizefaktors (width, height) hinzu, bzw wenn nicht vorgesehen, wird der WkwebView mit der Breite
		/// des Android-Fensters und der Höhe FILL_PARENT angezeigt.
		/// </summary>
		/// <param name="name">Name eines ggf. einheitlichen Controlls</param>
		/// <param name="html">Der anzuzeigende Inhalt</param>
		/// <param name="onclick">Der Event-Hndler für das Klick-Event</param>
		/// <param name="layoutRules"> die Anordnungsregel</param>
		/// <param name="size">Faktor für die Grösse des Elementes</param>
		/// <returns></returns>
        IWkGrafikElement AddWebView(string name, WkHtmlElement html, WkEventHandler onclick, LayoutRuleList layoutRules, LayoutRuleList layoutRulesLandscape, WkElementProperties size);

		/// <summary>
		/// fügt dem übergebenen Layout einen SimpleChooser unter Verwendung des im WkElementProperties 
		/// angegebenen ggf. sizefaktors (width, height) hinzu.
		/// </summary>
		/// <param name="name">Name eines ggf. einheitlichen Controlls</param>
		/// <param name="text">Der anzuzeigende Text</param>
		/// <param name="onclick">Der Event-Hndler für das Klick-Event</param>
		/// <param name="layoutRules"> die Anordnungsregel</param>
		/// <param name="size">Faktor für die Grösse des Elementes</param>
		/// <returns></returns>
        IWkGrafikElement AddSimpleChooser(string name, WkElementContent text, WkEventHandler onclick, LayoutRuleList layoutRules, LayoutRuleList layoutRulesLandscape, WkElementProperties size);

		/// <summary>
		/// fügt dem übergebenen Layout einen TourChooser unter Verwendung des im WkElementProperties angegebenen
		/// ggf. sizefaktors (width, height) hinzu.
		/// dafür gibt es eine eigene Layout-regel; mit ihr werden auch die Sonderfeatures geplant
		/// </summary>
		/// <param name="name">Name eines ggf. einheitlichen Controlls</param>
		/// <param name="text">Der anzuzeigende Text</param>
		/// <param name="onclick">Der Event-Hndler für das Klick-Event</param>
		/// <param name="layoutRules"> die Anordnungsregel</param>
		/// <param name="size">Faktor für die Grösse des Elementes</param>
		/// <returns></returns>
        IWkGrafikElement AddTourChooser(string name, WkElementContent text, WkEventHandler onclick, LayoutRuleList layoutRules, LayoutRuleList layoutRulesLandscape, WkElementProperties size);

		/// <summary>
		/// erzeugt einen horizontalen Chooser (standard für Haupt-Optionen)
		/// 
		/// fügt dem übergebenen Layout einen DashButton (Button mit einem Bild rechts) unter Verwendung des im
		/// WkElementProperties angegebenen ggf. sizefaktors (width, height) hinzu.
		/// </summary>
		/// <param name="name">Name eines ggf. einheitlichen Controlls</param>
		/// <param name="text">Der anzuzeigende Text</param>
		/// <param name="onclick">Der Event-Hndler für das Klick-Event</param>
		/// <param name="layoutRules"> die Anordnungsregel</param>
		/// <param name="size">Faktor für die Grösse des Elementes</param>
		/// <returns></returns>
        IWkGrafikElement AddChooser(string name, WkElementContent text, WkEventHandler onclick, LayoutRuleList layoutRules, LayoutRuleList layoutRulesLandscape, WkElementProperties size);

        /// <summary>
        /// erzeugt einen horizontalen Chooser (standard für Haupt-Optionen)
        /// 
        /// fügt dem übergebenen Layout einen DashButton (Button mit einem Bild rechts) unter Verwendung des im
        /// WkElementProperties angegebenen ggf. sizefaktors (width, height) hinzu.
        /// </summary>
        /// <param name="name">Name eines ggf. einheitlichen Controlls</param>
        /// <param name="text">Der anzuzeigende Text</param>
        /// <param name="onclick">Der Event-Hndler für das Klick-Event</param>
        /// <param name="layoutRules"> die Anordnungsregel</param>
        /// <param name="size">Faktor für die Grösse des Elementes</param>
        /// <returns></returns>
        IWkGrafikElement AddVerticalChooser(string name, WkElementContent text, WkEventHandler onclick, LayoutRuleList layoutRules, LayoutRuleList layoutRulesLandscape, WkElementProperties size);

        /// <summary>
        /// fügt dem übergebenen Layout einen DashButton (Button mit einem Bild) unter Verwendung des im
        /// WkElementProperties angegebenen ggf. sizefaktors (width, height) hinzu.
        /// </summary>
        /// <param name="name">Name eines ggf. einheitlichen Controlls</param>
        /// <param name="text">Der anzuzeigende Text</param>
        /// <param name="onclick">Der Event-Hndler für das Klick-Event</param>
        /// <param name="layoutRules"> die Anordnungsregel</param>
        /// <param name="size">Faktor für die Grösse des Elementes</param>
        /// <returns></returns>
        IWkGrafikElement AddDashButton(string name, WkElementContent text, WkEventHandler onclick, LayoutRuleList layoutRules, LayoutRuleList layoutRulesLandscape, WkElementProperties size);

		/// <summary>
		/// fügt dem übergebenen Layout ein Datumsfeld unter Verwendung des im WkElementProperties angegebenen
		/// ggf. sizefaktors (width, height) hinzu.
		/// </summary>
		/// <param name="name">Name eines ggf. einheitlichen Controlls</param>
		/// <param name="dateTime">Das anzuzeigende Datum</param>
		/// <param name="onclick">Der Event-Hndler für das Klick-Event</param>
		/// <param name="layoutRules"> die Anordnungsregel</param>
		/// <param name="size">Faktor für die Grösse des Elementes</param>
		/// <returns></returns>
        IWkGrafikElement AddDatePicker(string name, WkElementContent dateTime, WkEventHandler onclick, LayoutRuleList layoutRules, LayoutRuleList layoutRulesLandscape, WkElementProperties size);

		/// <summary>
		/// fügt dem übergebenen Layout eine Uhrzeit unter Verwendung des im WkElementProperties angegebenen
		/// ggf. sizefaktors (width, height) hinzu.
		/// </summary>
		/// <param name="name">Name eines ggf. einheitlichen Controlls</param>
		/// <param name="dateTime">Die anzuzeige Zeit</param>
		/// <param name="onclick">Der Event-Hndler für das Klick-Event</param>
		/// <param name="layoutRules"> die Anordnungsregel</param>
		/// <param name="size">Faktor für die Grösse des Elementes</param>
		/// <returns></returns>
        IWkGrafikElement AddTimePicker(string name, WkElementContent dateTime, WkEventHandler onclick, LayoutRuleList layoutRules, LayoutRuleList layoutRulesLandscape, WkElementProperties size);

		/// <summary>
		/// fügt dem übergebenen Layout ein ItemPicker unter Verwendung des im WkElementProperties angegebenen
		/// ggf. sizefaktors (width, height) hinzu.
		/// </summary>
		/// <param name="name">Name eines ggf. einheitlichen Controlls</param>
		/// <param name="dateTime">Der anzuzeigende Wert</param>
		/// <param name="onclick">Der Event-Hndler für das Klick-Event</param>
		/// <param name="layoutRules">die Anordnungsregel</param>
		/// <param name="size">Faktor für die Grösse des Elementes</param>
		/// <returns></returns>
        IWkGrafikElement AddItemPicker(string name, WkElementContent dateTime, WkEventHandler onclick, LayoutRuleList layoutRules, LayoutRuleList layoutRulesLandscape, WkElementProperties size);

		/// <summary>
		/// fügt dem übergebenen Layout einen MultiLine unter Verwendung des im WkElementProperties angegebenen
		/// ggf. sizefaktors (width, height) hinzu.
		/// </summary>
		/// <param name="name">Name eines ggf. einheitlichen Controlls</param>
		/// <param name="text">Der anzuzeigende Text</param>
		/// <param name="onclick">Der Event-Hndler für das Klick-Event</param>
		/// <param name="layoutRules">die Anordnungsregel</param>
		/// <param name="size">Faktor für die Grösse des Elementes</param>
		/// <returns></returns>
        IWkGrafikElement AddMultiLine(string name, WkElementContent text, WkEventHandler onclick, LayoutRuleList layoutRules, LayoutRuleList layoutRulesLandscape, WkElementProperties size);

		/// <summary>
		/// fügt dem übergebenen Layout einen MultiLine unter Verwendung des im WkElementProperties angegebenen
		/// ggf. sizefaktors (width, height) hinzu.
		/// </summary>
		/// <param name="name">Name eines ggf. einheitlichen Controlls</param>
		/// <param name="layoutRules">die Anordnungsregel</param>
		/// <param name="size">Faktor für die Grösse des Elementes</param>
		/// <returns></returns>
        IWkGrafikElement CreateMultiLine(string name, LayoutRuleList layoutRules, LayoutRuleList layoutRulesLandscape, WkElementProperties size);

		/// <summary>
		/// fügt dem übergebenen Layout eine Linie hinzu.
		/// </summary>
		/// <param name="name">Name eines ggf. einheitlichen Controlls</param>
		/// <param name="layoutRules">die Anordnungsregel</param>
		/// <returns></returns>
        IWkGrafikElement AddLine(string name, LayoutRuleList layoutRules, LayoutRuleList layoutRulesLandscape, WkEventHandler onclick);

		/// <summary>
		/// fügt dem übergebenen Layout eine Linie unter Verwendung des im WkElementProperties angegebenen
		/// ggf. sizefaktors (width, height) hinzu.
		/// </summary>
		/// <param name="name">Name eines ggf. einheitlichen Controlls</param>
		/// <param name="layoutRules">die Anordnungsregel</param>
		/// <param name="size">Faktor für die Grösse des Elementes</param>
		/// <returns></returns>
        IWkGrafikElement AddLine(string name, LayoutRuleList layoutRules, LayoutRuleList layoutRulesLandscape, WkElementProperties size, WkEventHandler onclick);

		/// <summary>
		/// fügt dem übergebenen Layout das Grafikelement eines Svg suchpattern zu
		/// </summary>
		/// <param name="name"></param>
		/// <param name="fileKey"></param>
		/// <param name="layoutRules"></param>
		/// <param name="size"></param>
		/// <returns></returns>
        IWkGrafikElement AddSvgDrawable(string name, string fileKey, WkEventHandler onclick, LayoutRuleList layoutRules, LayoutRuleList layoutRulesLandscape, WkElementProperties size);

		/// <summary>
		/// fügt dem übergebenen Layout das Grafikelement eines Drawables zu
		/// </summary>
		/// <param name="name"></param>
		/// <param name="filename"></param>
		/// <param name="layoutRules"></param>
		/// <param name="size"></param>
		/// <returns></returns>
        IWkGrafikElement AddDrawable(string name, string filename, WkEventHandler onclick, LayoutRuleList layoutRules, LayoutRuleList layoutRulesLandscape, WkElementProperties size);

		/// <summary>
		/// fügt dem übergebenen Layout das Grafikelement eines Drawables zu
		/// </summary>
		/// <param name="name"></param>
		/// <param name="image"></param>
		/// <param name="layoutRules"></param>
		/// <param name="size"></param>
		/// <returns></returns>
        IWkGrafikElement AddDrawable(string name, byte[] image, WkEventHandler onclick, LayoutRuleList layoutRules, LayoutRuleList layoutRulesLandscape, WkElementProperties size);

		/// <summary>
		/// fügt dem übergebenen Layout ein Unterschiftfeld hinzu
		/// </summary>
		/// <param name="name"></param>
		/// <param name="filename"></param>
		/// <param name="layoutRules"></param>
		/// <param name="size"></param>
		/// <returns></returns>
        IWkGrafikElement AddUnterschrift(string name, string filename, WkEventHandler onclick, LayoutRuleList layoutRules, LayoutRuleList layoutRulesLandscape, WkElementProperties size);

		/// <summary>
		/// fügt dem übergebenen Layout ein ListView hinzu
		/// </summary>
		/// <param name="name"></param>
		/// <param name="layoutRules"></param>
		/// <param name="size"></param>
		/// <returns></returns>
        IWkGrafikElement AddListView<T>(string name, WkElementContent headline, IWkListAdapter<T> listAdapter, LayoutRuleList layoutRules, LayoutRuleList layoutRulesLandscape, WkElementProperties size);

		/// <summary>
		/// fügt dem übergebenen Layout einen SystemTabListview hinzu
		/// </summary>
		/// <param name="name"></param>
		/// <param name="items"></param>
		/// <param name="layoutRules"></param>
		/// <param name="size"></param>
		/// <returns></returns>
		IWkGrafikElement AddSystemTabListView(string name, LayoutRuleList layoutRules, LayoutRuleList layoutRulesLandscape, WkElementProperties size, List<WkSystemTabBaseItem> items);

		/// <summary>
		/// fügt dem übergebenen Layout einen SortableListview (data struktur row=>value) hinzu
		/// </summary>
		/// <param name="name"></param>
		/// <param name="dataTable"></param>
		/// <param name="layoutRules"></param>
		/// <param name="size"></param>
		/// <returns></returns>
        IWkGrafikElement AddSortableListView(string name, WkElementContent headline, DataTable dataTable, LayoutRuleList layoutRules, LayoutRuleList layoutRulesLandscape, WkElementProperties size);

		/// <summary>
		/// Copies the elements from source into this container, except the names given, and returns
		/// an int count.
		/// </summary>
		int UpdateContainer(IWkGrafik source, params string[] excludeElementFromRefreshing);

		/// <summary>
		/// Enable oder Disable den eigenen Bereich.
		/// </summary>
		void EnableContainer(IWkGrafik source, bool bEnable);

		/// <summary>
		/// erzeugt die Actionbar für einen Standarddialog im übergebenen Layout
		/// </summary>
		/// <returns></returns>
		IWkActionBarStandard CreateActionbarStandard(string name);

		/// <summary>
		/// erzeugt die Actionbar für einen Standarddialog im übergebenen Layout
		/// mit Tabreitern
		/// </summary>
		/// <returns></returns>
		IWkActionBarTab CreateActionbarTab(string text, string idi_ok, EventHandler onOk);

		/// <summary>
		/// erzeugt die Actionbar mit Menü Activityfenster im übergebenen Layout
		/// </summary>
		/// <returns></returns>
		IWkActionBarList CreateActionbarList(string text);

		/// <summary>
		/// setzt die Orientierung des Bildschirms auf ein vorgegebenes Verhalten
		/// </summary>
		/// <param name="iScreenOrientation"></param>
		void SetOrientation(int iScreenOrientation);

		/// <summary>
		/// setzt Orientierung des Bildschirms auf unspecified zurück (default-Einstellung wie in App-Initialisierung)
		/// </summary>
		void SetOrientationUnspecified();

		/// <summary>
		/// setzt die Orientierung des Bildschirms auf die aktuelle Orientierung, auf der sich das Android-Device gerade befindet
		/// </summary>
		void SetOrientationToCurrent();

		/// <summary>
		/// Returns the current screen orientation as a platform int.
		/// </summary>
		int GetOrientationCurrent();

		/// <summary>
		/// Setzt in einem Grafik-Element, das einen inneren Text hat, einen Text, und aktualisiert
		/// dort die Benutzeroberfläche.
		/// </summary>
		/// <returns></returns>
		bool UpdateText( object sender, string text);

		/// <summary>
		/// Setzt in einem ListView die Zeilen in der Benutzeroberfläche neu.
		/// </summary>
		/// <returns></returns>
		bool UpdateListView( IWkGrafikElement listView, IWkListAdapter<DataRow> dt);

		/// <summary>
		/// setzt einen Button auf enabled
		/// </summary>
		/// <returns></returns>
		bool SetEnabledStat(object sender, bool enabled);

		/// <summary>
		/// gibt den inneren Text eines entsprechenden Grafikelemtes zurück.
		/// </summary>
		/// <returns></returns>
		string GetText( object sender);

		/// <summary>
		/// setzt den input-Focus auf das Element
		/// </summary>
		/// <returns></returns>
		bool Focus( object sender);

		/// <summary>
		/// The overloads differ only in the click handler type; primaryKeyColumnName identifies
		/// rows.
		/// </summary>
		IWkListAdapter<IWkGrafikElement> CreateGrafikElementAdapter(WkArray<IWkGrafikElement> data, EventHandler onclickItem, string[] primaryKeyColumnName);

		/// <summary>
		/// Same as the overload above, but with a WkEventHandler click callback.
		/// </summary>
		IWkListAdapter<IWkGrafikElement> CreateGrafikElementAdapter(WkArray<IWkGrafikElement> data, WkEventHandler onclickItem, string[] primaryKeyColumnName);

		/// <summary>
		/// Adapter for data items, with an EventHandler click callback.
		/// </summary>
		IWkListAdapter<IWkDataItem> CreateDataItemAdapter(WkArray<IWkDataItem> data, EventHandler onclickItem, string[] primaryKeyColumnName);

		/// <summary>
		/// Same as the overload above, but with a WkEventHandler click callback.
		/// </summary>
		IWkListAdapter<IWkDataItem> CreateDataItemAdapter(WkArray<IWkDataItem> data, WkEventHandler onclickItem, string[] primaryKeyColumnName);

		/// <summary>
		/// Legt eine List Liste un Kann auch ColumnWidths mitgeben, wenn dieseAdapter nutzung im ListView verwendet wird.
		/// </summary>
		/// <param name="primaryKeyColumnName">Primary key column name.</param>
		IWkListAdapter<DataRow> CreateDataRowAdapter(WkArray<DataRow> data, EventHandler onclickItem, string[] primaryKeyColumnName, int[] ColumnsWidth, int alignment = (int)Alignment.Start);

		/// <summary>
		/// Legt eine List Liste an.
		/// </summary>
		/// <param name="primaryKeyColumnName">Primary key column name.</param>
		IWkListAdapter<DataRow> CreateDataRowAdapter(WkArray<DataRow> data, WkEventHandler onclickItem, string[] primaryKeyColumnName);

		/// <summary>
		/// Rebuilds the page frame with the menu bar, toolbar, an optional floating button and full
		/// screen mode.
		/// </summary>
		void ResumePageLayout(WkMenueBar menueBar, WkToolBar toolBar, bool bFullScreen = false, IWkFloatingButton floatingButton = null);

		/// <param name="ScrollLayout">If set to <c>true</c> scroll layout.</param>
		/// <param name="isTabHost">If set to <c>true</c> is tab host.</param>
		void ResetDrawnState(bool ScrollLayout, bool isTabHost);

		/// <summary>
		/// Erzeugt einen Toast.
		/// </summary>
		/// <param name="strMessage"></param>
		/// <param name="bShort"></param>
		void ShowToast(string strMessage, bool bShort = false);

		/// <summary>
		/// Erzeugt einen Error-Dialog mit OK-Button.
		/// </summary>
		/// <param name="message"></param>
		/// <param name="evhOK"></param>
		void ShowError(string message, EventHandler evhOK = null);

		/// <summary>
		/// Erzeugt einen Error-Dialog.
		/// </summary>
		/// <param name="strMessage"></param>
		/// <param name="strButton1"></param>
		/// <param name="evHndClick_Button1"></param>
		/// <param name="strButton2"></param>
		/// <param name="evHndClick_Button2"></param>
		void ShowError(string strMessage, string strButton1, EventHandler evHndClick_Button1, string strButton2, EventHandler evHndClick_Button2);

		/// <summary>
		/// öffnet URL im Browser
		/// </summary>
		/// <returns></returns>
		/// <param name="url">URL.</param>
		/// <param name="browserExternal">Wenn <c>true</c> wird der aufgerufene Service sinngemäss als Separater Browserablauf exekutiert.</param>
		Task OpenBrowser(string url, bool browserExternal);

		/// <summary>
		/// Erzeugt einen Frage-Dialog mit Buttons ja und nein.
		/// </summary>
		/// <param name="message"></param>
		/// <param name="evHndClick_JA"></param>
		/// <param name="evHndClick_NEIN"></param>
		void ShowQuestion(string message, EventHandler evHndClick_JA, EventHandler evHndClick_NEIN);

		/// <summary>
		/// Like ShowQuestion, but with custom labels for the left and right buttons.
		/// </summary>
		void ShowQuestion(string message, string strLeft, string strRight, EventHandler evHndClick_JA, EventHandler evHndClick_NEIN);

		/// <summary>
		/// Erzeugt einen Frage-Dialog mit 3 Buttons.
		/// </summary>
		/// <param name="strMessage"></param>
		/// <param name="evHndClick_JA"></param>
		/// <param name="evHndClick_NEIN"></param>
		void ShowQuestion3(String strMessage, EventHandler evHndClick_JA,
						   EventHandler evHndClick_NEIN,
						   string optText, EventHandler evHndClick_Opt);

		/// <summary>
		/// Zeigt eine Information an.
		/// </summary>
		/// <param name="message"></param>
		IWkMessageBox ShowInformation(string message);

		/// <summary>
		/// Zeigt eine Information an.
		/// </summary>
		/// <param name="message"></param>
		/// <param name="onOk"></param>
		IWkMessageBox ShowInformation(string message, EventHandler onOk);

		/// <summary>
		/// Zeigt eine Warnung an.
		/// </summary>
		/// <param name="message">Message.</param>
		/// <param name="onOk">On ok.</param>
		void ShowWarning(string message, EventHandler onOk);

		/// <summary>
		/// Warning with two buttons, yes and no.
		/// </summary>
		void ShowWarning(string message, EventHandler evHndClick_JA, EventHandler evHndClick_NEIN);

        /// <summary>
        /// Zeigt eine Meldung mit Titel, Icon und bis zu drei Buttons.
        /// </summary>
        /// <param name="message">Message.</param>
        void Show(string message, string title, int iconId, string strButton1, EventHandler evHndClick_Button1, string strButton2, EventHandler evHndClick_Button2, string strButton3, EventHandler evHndClick_Button3);

        /// <summary>
        /// Zeigt im Vordergrund einen Rotierenden Kreis als  (Kein Text)
        /// </summary>
        void ShowLoadingPopup();

        /// <summary>
        /// Entfernt den Rotierenden Kreis als Warteanzeige.
        /// </summary>
        void HideLoadingPopup();


		/// <summary>
		/// zeigt ein PopupDialog mit RadioButtonen mit den zugehörigen labels an
		/// </summary>
		void ShowRadioButtonsPopup(IEnumerable<string> items, string selectedItem, Action<string> itemSelectedHandler);

		/// <summary>
		/// Gibt einen Adapter für Grafikelemente einer Kindseite zurück.
		/// </summary>
		IWkGrafik CreateAdapterForChildPage(IWkBasicDialog page, bool ScrollLayout);

		/// <summary>
		/// Gibt einen Adapter für Grafikelemente zurück.
		/// </summary>
		IWkGrafik CreateAdapter();

		/// <summary>
		/// Download using an URL.
		/// <param name="url">url of the file</param>
		/// <param name="targetfile">target file on the local system</param>
		/// </summary>
		bool Download(WkUrl url, string targetfile);

		/// <summary>
		/// argb is a packed int, for example one of the named values from IWkColor.
		/// </summary>
		IWkColor GetColor(int argb);

		/// <summary>
		/// Each channel is 0 to 255; note the order r, g, b, a, with alpha last.
		/// </summary>
		IWkColor GetColor(int r, int g, int b, int a);

		/// <summary>
		/// Call IsParsableColor first, because colorName must be a name that can be parsed.
		/// </summary>
		IWkColor GetColor(string colorName);

		/// <summary>
		/// gibt bck ob die Farbe geparst werden kann
		/// </summary>
		bool IsParsableColor(String colorName);

		/// <summary>
		/// A shared colour instance whose named colour values can be read.
		/// </summary>
		IWkColor WkColor { get; }

		/// <summary>
		/// Resource set that the graphics adapter uses.
		/// </summary>
		BaseWkResources WkResources { get; }

		/// <summary>
		/// gibt das Kbditype-Objekt zur angegebenen Id zurück
		/// </summary>
		IWkInputType GetKbdInputType(int id);

		/// <summary>
		/// Input type constants for keyboard handling.
		/// </summary>
		IWkInputType KbdInputType { get; }

		/// <summary>
		/// The layout rule constants that LayoutRuleList entries use.
		/// </summary>
		IWkLayoutRules WkLayoutRules { get; }

		/// <summary>
		/// Erzeugt ein MenueElement
		/// </summary>
		/// <returns>The menue element.</returns>
		/// <param name="iconname">Iconname.</param>
		/// <param name="visible">If set to <c>true</c> true.</param>
		IWkMenueElement CreateMenueElement(string iconname, bool visible);

		/// <summary>
		/// Erzeugt ein MenueElement der angegebenen Grösse
		/// </summary>
		/// <returns>The menue element.</returns>
		/// <param name="imgFileName">Img file name.</param>
		/// <param name="visible">If set to <c>true</c> visible.</param>
		/// <param name="imgW">Img w.</param>
		/// <param name="imgH">Img h.</param>
		IWkMenueElement CreateMenueElement(string imgFileName, bool visible, int imgW, int imgH);

		/// <summary>
		/// Erzeugt ein Text-MenueElement
		/// </summary>
		/// <returns>The menue element.</returns>
		/// <param name="text">Text.</param>
		/// <param name="visible">If set to <c>true</c> visible.</param>
		/// <param name="isLandscape">If set to <c>true</c> landscape.</param>
		IWkMenueElement CreateTextMenueElement(string text, bool visible, bool isLandscape);

		/// <summary>
		/// Erzeugt ein Text-MenueElement der angegebenen Grösse
		/// </summary>
		/// <returns>The menue element.</returns>
		/// <param name="text">Text.</param>
		/// <param name="visible">If set to <c>true</c> visible.</param>
		/// <param name="height">Height.</param>
		/// <param name="width">Width.</param>
		IWkMenueElement CreateTextMenueElement(string text, bool visible, int height, int width);

		/// <summary>
		///  Erzeugt ein MenueElement mit angegebener Grösse
		/// </summary>
		/// <returns>The space icon.</returns>
		/// <param name="w">The width.</param>
		/// <param name="h">The height.</param>
		IWkMenueElement CreateSpaceIcon(int w, int h);

		/// <summary>
		///  Erzeugt ein MenueElement mit angegebener Grösse
		/// </summary>
		/// <returns>The space icon.</returns>
		/// <param name="frac_w">The width.</param>
		/// <param name="frac_h">The height.</param>
		IWkMenueElement CreateSpaceIcon(float frac_w, float frac_h);


		/// <summary>
		/// gibt die Konstante für ein Höhenpattern Wrap_Content (= Höhe passt sich an vorhandenen Inhalt an)
		/// </summary>
		int WrapContentHeigh { get; }

		/// <summary>
		/// gibt die Konstante für ein Breitenpattern Wrap_Content (= Breite passt sich an vorhandenen Inhalt an)
		/// </summary>
		int WrapContentWidth { get; }

		/// <summary>
		/// Creates a custom IWkMessageBox.
		/// </summary>
		/// <returns></returns>
		IWkMessageBox CreateMessageBox();

		/// <summary>
		/// gibt den Tastatur-Manager des Grafikadapters zurück
		/// </summary>
		IWkKbdManager GetKbdManager();

		/// <summary>
		/// Öffnet das Optionenmenü.
		/// </summary>
		void OpenOptionsMenu();

		/// <summary>
		/// Sorgt dafür, dass die Seite am Bildschirm nach unten gedreht wird. (Wo der Text endet)
		/// </summary>
		/// <param name="page">Page in welcher der Text steht</param>
		void ScrollToEnd(CMDEPage page);

		/// <summary>
		/// Setzt den Fokus-Status zurück.
		/// </summary>
		void ClearCurrentFocus();

		/// <summary>
		/// Gibt das Grafikelement zurück, das den Fokus aktiv hat
		/// </summary>
		/// <returns>null oder ein IWkGrafikElement</returns>
		object GetCurrentFocus();
	}




	/// <summary>
	/// Marker interfaces for the properties of each kind of platform control; they have no members.
	/// </summary>
	public interface IFrameLayoutProperties
	{

	}

	public interface ILinearLayoutProperties
	{

	}

	public interface ICheckboxProperties
	{

	}

	public interface IComboBoxProperties
	{

	}

	public interface IButtonProperties
	{

	}

	public interface ILogproperties
	{

	}

	public interface ITextFieldProperties
	{

	}

	public interface IPasswordProperties
	{

	}

	public interface IMultiLineProperties
	{

	}
 
	/// <summary>
	/// A drawn element, addressed by its Name and its running Id.
	/// </summary>
	public interface IWkGrafikElement : IWkHasElementSize
	{
		/// <summary>
		/// Called to draw the element that follows this one.
		/// </summary>
		FktDrawNext DrawNext { get; set; }

		/// <summary>
		/// wird aufgerufen um im Anzeigesystem verankert zu werden,
		/// grösstenteils eine Helperfunktion für eine interne Nutzung.
		/// </summary>
		/// <param name="sender"></param>
		void AddElementToView(IWkHasAddView sender);

		/// <summary>
		/// für laufende Nummer im gesamten Layout
		/// </summary>
		int Id { get; set; }

		/// <summary>
		/// Name des Elementes
		/// </summary>
		String Name { get; }

		/// <summary>
		/// entscheidet ob das Element sichtbar ist.
		/// </summary>
		/// <param name="visible"></param>
		void Visible(bool visible);

		/// <summary>
		/// Ist das Element sichtbar.
		/// </summary>
		/// <returns></returns>
		bool IsVisible { get; }

		/// <summary>
		/// Wird das Element als minimiert behandelt.
		/// </summary>
		/// <param name="minimized"></param>
		void Minimized(bool minimized);

		/// <summary>
		/// Ist das Element als minimiert gestarted.
		/// </summary>
		/// <returns></returns>
		bool IsMinimized { get; }

		/// <summary>
		/// Erzeugung des UI Objekts wird angestossen.
		/// </summary>
		void InvalidateThis();

		/// <summary>
		/// Setzt als Parameter eine Referenz auf das Grafikelement dem Focus gegeben wird beim Tabulieren.
		/// </summary>
		/// <returns></returns>
		void SetNextFocus(IWkGrafikElement element);

		/// <summary>
		/// Referenz auf das Grafikelement final
		/// </summary>
		/// <returns></returns>
		IWkGrafikElement NextFocusableElement { get; }



		/// <summary>
		/// Focus-Methode
		/// </summary>
		/// <returns></returns>
		void DoFocus(int iInputMethod = 1);

		/// <summary>
		/// Focus-Methode
		/// </summary>
		/// <returns></returns>
		void ClearFocus();

		/// <summary>
		/// Focus-Methode
		/// </summary>
		/// <returns></returns>
		void SetOnFocus(EventHandler evh, EventHandler unfocusEvh);

		/// <summary>
		/// Returns the platform parent view, typed as object.
		/// </summary>
		object GetParent();

        void BringtoFront();

		/// <summary>
		/// Sets the night mode Element.
		/// </summary>
		/// <param name="night">If set to <c>true</c> night.</param>
		void SetNightMode(bool night);

		/// <summary>
		/// setzt ein Element auf disabled
		/// </summary>
		/// <param name="enabled"></param>
		void SetEnabled(bool enabled);

		/// <summary>
		/// Referenzobjekt für Setzung zur object-Anwendung
		/// </summary>
		object ReferencingObject { get; set; }

		/// <summary>
		/// Wenn true, Ist das Element sichtbar oder Aktiv.
		/// </summary>
		/// <returns></returns>
		bool Activated { get; set; }

		/// <summary>
		/// Löscht die EventListner aller GUI-Elemente
		/// </summary>
		void RemoveAllEvents();

		/// <summary>
		/// Zerstört das Objekt aller GUI-Elemente
		/// </summary>
		void Dispose();
	}
}
