using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace JalreRio {
  /// <summary>
  /// Implementierung der Parameter - Datei.
  /// </summary>
  public class WkProperty: IDisposable {

    #region STATIC

    /// <summary>
    /// Shared instances keyed by full path (base directory plus file name with extension). Also
    /// used as the lock around every file read and write.
    /// </summary>
    private static Hashtable m_Instances = new Hashtable();

    /// <summary>
    /// Builds a property set from a stream with no file name, so the finalizer and SaveThis never
    /// write it back. Returns null for a null stream.
    /// </summary>
    public static WkProperty Create(Stream reader) {
      if(reader == null)
        return null;
      var prop = new WkProperty();
      WkUtil.Load(new StreamReader(reader), prop.m_Properties, prop.m_KeySequenceBuffer);
      return prop;
    }

    #endregion

    #region CODE

    private StringBuilder m_KeySequenceBuffer = new StringBuilder();
    private ObjectMatrix m_Properties;
    private ObjectMatrix m_Const;
    private ObjectMatrix m_Comments;
    private ObjectMatrix m_DataTypes;
    private ObjectMatrix m_Hidden;
    private String m_Filename;  
    private string m_Section = "";
    private String m_ErrString = "";
    private String m_MsgString = "";
    private bool m_HasChanged;

    //we store our current filename
    private WkProperty(string res) {
      this.m_Filename = res;
    }

    private WkProperty() {
      m_Properties = new ObjectMatrix();
      m_Comments = new ObjectMatrix();
      m_DataTypes = new ObjectMatrix();
      m_Hidden = new ObjectMatrix();
      m_Const = new ObjectMatrix();
    }

    private WkProperty(ObjectMatrix om) {
      this.m_Properties = om;
      m_Comments = new ObjectMatrix();
      m_DataTypes = new ObjectMatrix();
      m_Hidden = new ObjectMatrix();
      m_Const = new ObjectMatrix();
    }

    /// <summary>
    /// Unsaved changes are written when the object is collected, but only for instances that have a
    /// file name. Save does nothing unless something changed.
    /// </summary>
    ~WkProperty() {
      if(!string.IsNullOrEmpty(m_Filename))
      lock(m_Filename) {
        Save();
      }
    }

    /// <summary>
    /// Returns the filename which was used to load this ini-file into this property set.
    /// </summary>
    /// <returns>filename</returns>
    public string GetFileName() {
      return m_Filename;
    }
    
    /// <summary>
    /// Checks of all contents of the given parametr list is contained in this parameter list also.
    /// </summary>
    /// <param name="props">check parameter list</param>
    /// <returns>true if all contents are contained</returns>
    public bool Subset(WkProperty props) {
      if(props == null)
        return false;
      return m_Properties.Subset(props.m_Properties);
    }

    /// <summary>
    /// Checks if this Set equals the parameter. All values must be present.
    /// </summary>
    /// <param name="props">check parameter list</param>
    /// <returns>true if all contents are contained</returns>
    public bool SubsetStrict(WkProperty props) {
      if(props == null)
        return false;
      return m_Properties.SubsetStrict(props.m_Properties);
    }

    /// <summary>
    /// Subtracts this Set of a parameter. Return is this Set without the parameter-Sets values.
    /// </summary>
    /// <param name="props">check parameter list</param>
    /// <returns>true if all contents are contained</returns>
    public ObjectMatrix Minus(WkProperty props) {
      if(props == null)
        return null;
      return m_Properties.Minus(props.m_Properties);
    }

    /// <summary>
    /// Checks if this Set equals another with all values present. The return his is this Set without the parameter-Sets values.
    /// </summary>
    /// <param name="props">check parameter list</param>
    /// <returns>true if all contents are contained</returns>
    public ObjectMatrix Diff(WkProperty props) {
      if(props == null)
        return null;
      return m_Properties.Diff(props.m_Properties);
    }

    /// <summary>
    /// Returns this Set with all values present in the parameter Set.
    /// </summary>
    /// <param name="props">parameter Set</param>
    /// <returns>true if all contents are contained</returns>
    public ObjectMatrix IntersectionStrict(WkProperty props) {
      if(props == null)
        return null;
      return m_Properties.IntersectionStrict(props.m_Properties);
    }

    /// <summary>
    /// Returns this Set with the matching values present in the parameter Set.
    /// </summary>
    /// <param name="props">parameter Set</param>
    /// <returns>true if all contents are contained</returns>
    public ObjectMatrix Intersection(WkProperty props) {
      if(props == null)
        return null;
      return m_Properties.Intersection(props.m_Properties);
    }

    /// <summary>
    /// Returns this Set with the matching values present in the parameter Set.
    /// And the non matching values from both Sets.
    /// </summary>
    /// <param name="props">parameter Set</param>
    /// <returns>true if all contents are contained</returns>
    public ObjectMatrix IntersectionDiff(WkProperty props) {
      if(props == null)
        return null;
      return m_Properties.IntersectionDiff(props.m_Properties);
    }

    /// <summary>
    /// </summary>
    /// <param name="section"></param>
    /// <returns></returns>
    public int Size(Object section) {
      return m_Properties.Size(section);
    }

    /// <summary>
    /// returns list of keys from property-file, separated by newline (\n).
    /// </summary>
    /// <returns>key-list</returns>
    public String[] GetSortedSectionKeyList() {
      // Lines come from the key-sequence buffer filled while loading. Splitting keeps empty
      // entries, so text ending in '\n' gives a trailing empty string.
      return m_KeySequenceBuffer.ToString().Split(new[]{'\n'},StringSplitOptions.None);
    }

    /// <summary>
    /// Returns the ObjetcMatrix used in this Property (box).
    /// </summary>
    public ObjectMatrix GetMatrix() {
      return this.m_Properties;
    }

    /// <summary>
    /// returns list of sections from property-file.
    /// </summary>
    /// <returns>Collection</returns>
    public ICollection Sections() {
      return m_Properties.Sections();
    }

    /// <summary>
    /// returns list of keys from property-file.
    /// </summary>
    /// <returns>Enumeration</returns>
    public ICollection Keys(String section) {
      return m_Properties.Keys(section);
    }

    /// <summary>
    /// returns list of sections from property-file.
    /// </summary>
    /// <returns>Enumeration</returns>
    public IDictionaryEnumerator GetSections() {
      return m_Properties.GetEnumerator();
    }

    /// <summary>
    /// returns list of keys from property-file.
    /// </summary>
    /// <returns>Enumeration</returns>
    public IDictionaryEnumerator GetKeys(object o1) {
      return m_Properties.GetEnumerator(o1);
    }

    /// <summary>
    /// return true, if error- or message-string is set.
    /// </summary>
    /// <returns>true, if messagestrings are set, otherwise: false</returns>
    public bool HasMessage() {
      // True until the messages are fetched, because GetErrorMessage and GetMessage clear them on
      // read.
      return m_ErrString.Length>0 || m_MsgString.Length>0;
    }

    /// <summary>
    /// Returns the error message set in this property.
    /// </summary>
    /// <returns>error message</returns>
    public String GetErrorMessage() { // has to have lock
      // Reading and clearing happen together, so each message is returned only once.
      lock(m_ErrString) {
        String ret = m_ErrString;
        m_ErrString = "";
        return ret;
      }
    }

    /// <summary>
    /// Returns the information message set in this property.
    /// </summary>
    /// <returns>information message</returns>
    public String GetMessage() {
      lock(m_MsgString) {
        String ret = m_MsgString;
        m_MsgString = "";
        return ret;
      }
    }

    /// <summary>
    /// Retrieve the language from the INI-file0
    /// </summary>
    /// <returns>returns the language given in the ini-file or an empty-string</returns>
    public string GetLanguage() {
      return "";
    }

    /// <summary>
    /// Load the parameters from the given resource.
    /// </summary>
    /// <param name="res">Name of the file to load</param>
    /// <returns>number of updated entries</returns>
    private int Load(String res, ObjectMatrix props) {
      if(props == null || string.IsNullOrEmpty(res))
        return -1;
      // The file name is stored before the read, so a failed load still sets the save target.
      this.m_Filename = res;
      lock(m_Instances) {
        try {
          using (StreamReader reader = new StreamReader(m_Filename)) {
            return WkUtil.Load(reader, props, m_KeySequenceBuffer);
          }
        } catch(Exception e) {
          //Werden keine Daten gelesen, so fehlen Sie. Ansonsten koennen nun Parameter-Werte fehlen. 
          m_ErrString = (CWKLNG.NOWKT("ERROR Reading data from file: ") + res + "  " + e);
          return -1;
        }
      }
    }

    /// <summary>
    /// Sets the default section for the get or set commands
    /// </summary>
    /// <param name="s">Name of the section to use as default</param>
    /// <returns>true, if successfull</returns>
    public bool SetSection(string s) {
      if(s == null)
        return false;
      this.m_Section = s;
      return true;
    }

    /// <summary>
    /// Retrieve the section set by SetSection()
    /// </summary>
    public string GetSection() {
      return this.m_Section;
    }

    /// <summary>
    /// reload given property-file, this will not overwrite changed settings
    /// </summary>
    /// <returns>number of updated parameters</returns>
    public int Reload() {
      ObjectMatrix props = new ObjectMatrix();
      int i = Load(this.m_Filename, props);
      if(i > 0)
        Add(this.m_Properties, props, false);
      return i;
    }

    /// <summary>
    /// Returns the complete path/name for an ini file with the given filename/pathname
    /// The returned value is different from a similar call to the constructor, which
    /// will return a complete value only if the type of given file can be determined
    /// i.e. the filename contains a '.'
    /// </summary>
    // <param name="name"> ini-file</param>
    /// <returns>absolute filename</returns>
    public static string GetIniTotalPath(string name) {
      if(string.IsNullOrEmpty(name))
        return null;
      // A name with none of ".ini", ".txt" or ".cfg" anywhere in it gets ".txt" appended, e.g.
      // "route" becomes "route.txt". The same rule is repeated in ExistsIni, MakeInstance and
      // GetInstance, and all four must match or the lookups miss.
      if(name.IndexOf(CWKLNG.NOWKT(".ini")) < 0 
       && name.IndexOf(CWKLNG.NOWKT(".txt")) < 0 
       && name.IndexOf(CWKLNG.NOWKT(".cfg")) < 0)
      name += CWKLNG.NOWKT(".txt");
      return WkEnvironment.Instance.GetApplicationDir()+name;
    }

    /// <summary>
    /// Tests if the given filename can reference an existing INI-File
    /// </summary>
    /// <param name="name">abolute filename to test</param>
    /// <returns>true, if the file exists</returns>
    public static bool ExistsIni(string name) {
      if(string.IsNullOrEmpty(name))
        return false;
      if(name.IndexOf(CWKLNG.NOWKT(".ini")) < 0 
       && name.IndexOf(CWKLNG.NOWKT(".txt")) < 0 
       && name.IndexOf(CWKLNG.NOWKT(".cfg")) < 0)
      name += CWKLNG.NOWKT(".txt");
      return WkFileUtils.Exists(WkEnvironment.Instance.GetApplicationDir()+name);
    }

    /// <summary>
    /// Returns a new (and empty) WkProperty-instance. A possible already existing Instance is not reused.
    /// </summary>
    /// <param name="name">ini-file</param>
    /// <returns>IniProperty-Instance</returns>
    public static WkProperty MakeNewInstance(string name) {
      return MakeInstance(WkEnvironment.Instance.GetApplicationDir(), name, true);
    }

    /// <summary>
    /// Returns a shared instance of an ini-file
    /// </summary>
    /// <param name="name">ini-file</param>
    /// <returns>IniProperty-Instance</returns>
    public static WkProperty MakeInstance(string name) {
      return MakeInstance(WkEnvironment.Instance.GetApplicationDir(), name, false);
     }

    /// <summary>
    /// Returns a shared instance of an ini-file.
    /// </summary>
    /// <param name="path">Base directory if name is no complete path</param>
    /// <param name="name">ini-file</param>
    /// <param name="forceNew">Return a new instance with information from the ini file loaded.</param>
    /// <returns>IniProperty-Instance</returns>
    public static WkProperty MakeInstance(string path, string name, bool forceNew) {
      if(name == null)
        return null;
      if(name.IndexOf(CWKLNG.NOWKT(".ini")) < 0 
       && name.IndexOf(CWKLNG.NOWKT(".txt")) < 0 
       && name.IndexOf(CWKLNG.NOWKT(".cfg")) < 0)
        name += CWKLNG.NOWKT(".txt");

      var totalPath = path+name;
      lock(m_Instances) {
        if(!forceNew && m_Instances.ContainsKey(totalPath)) {
          return (WkProperty) m_Instances[totalPath];
        }

        // The string constructor leaves the matrices null, so they are created below before Load
        // fills m_Properties.
        WkProperty ret = new WkProperty(totalPath);
        if(ret == null)
          return null;

        if(m_Instances.ContainsKey(totalPath))
          m_Instances.Remove(totalPath);
        m_Instances.Add(totalPath, ret);

        if(ret.m_Properties == null)
          ret.m_Properties = new ObjectMatrix();
        if(ret.m_Comments == null)
          ret.m_Comments = new ObjectMatrix();
        if(ret.m_Const == null)
          ret.m_Const = new ObjectMatrix();
        if(ret.m_DataTypes == null)
          ret.m_DataTypes = new ObjectMatrix();
        if(ret.m_Hidden == null)
          ret.m_Hidden = new ObjectMatrix();
        // The instance is registered before loading, so a missing file still gives a registered
        // empty set with m_ErrString set.
        ret.Load(totalPath, ret.m_Properties);
        return ret;
      }
    }

    /// <summary>
    /// Returns a shared instance of an ini-file. 
    /// </summary>
    /// <param name="name">ini-file</param>
    /// <returns>IniProperty-Instance or null</returns>
    public static WkProperty GetInstance(string name) {
      if(name == null)
        return null;
      return GetInstance(WkEnvironment.Instance.GetApplicationDir(), name);
    }

    /// <summary>
    /// Returns a shared instance of an ini-file. 
    /// </summary>
    /// <param name="name">ini-file</param>
    /// <param name="path">Base directory if name is no complete path</param>
    /// <returns>IniProperty-Instance or null</returns>
    public static WkProperty GetInstance(string path, string name) {
      if(name == null)
        return null;
      // First tries the name as given, so a full path used as a key hits directly. Unlike
      // MakeInstance, this lookup is done without the m_Instances lock.
      if(m_Instances.ContainsKey(name))
      {
        return (WkProperty)m_Instances[name];
      }

      if(name.IndexOf(CWKLNG.NOWKT(".ini")) < 0 
       && name.IndexOf(CWKLNG.NOWKT(".txt")) < 0 
       && name.IndexOf(CWKLNG.NOWKT(".cfg")) < 0)
        name += CWKLNG.NOWKT(".txt");

      var totalPath = path+name;
      if(m_Instances.ContainsKey(totalPath)) {
        return (WkProperty)m_Instances[totalPath];
      } 
      // Never creates an instance; returns null when nothing was registered under either key.
      return null;
    }

    /// <summary>
    /// Returns true if a value has chances after loaded or after last save().
    /// </summary>
    /// <returns>true, if values have changed</returns>
    public bool HasChanged() {
      return this.m_HasChanged;
    }

    /// <summary>
    /// Saves this in-memory IniProperty to the ini file without merging values.
    /// </summary>
    /// <returns>0 if all is ok - otherwise -1 for failure</returns>
    public int SaveThis() {
      if(string.IsNullOrEmpty(m_Filename))
        return 0;

      lock(m_Filename) {
        if(Save(this.m_Filename) < 0)
          return -1;
      }
      m_HasChanged = false;
      return 0;
    }

    /// <summary>
    /// Saves the Parameters to disk.
    /// </summary>
    /// <returns>0 if all is ok - otherwise -1 for failure</returns>
    public int Save() {
      if(!m_HasChanged) {
        return 0;
      }
      ObjectMatrix props = new ObjectMatrix();
      if(Load(this.m_Filename, props)>0)
        Add(this.m_Properties, props, false);
      return SaveThis();
    }

    /// <summary>
    /// Adds properties from p2 to properties p1 without overwriting existing entries.
    /// </summary>
    /// <param name="p1">destination-element</param>
    /// <param name="p2">source-element</param>
    /// <returns>0 if everything is ok</returns>
    private int AddNoUpdate(ObjectMatrix p1, ObjectMatrix p2) {
      return Add(p1, p2, false);
    }

    /// <summary>
    /// Adds properties from p2 to properties p1, while overwriting existing entries.
    /// </summary>
    /// <param name="p1">destination-element</param>
    /// <param name="p2">source-element</param>
    /// <returns>0 if everything is ok</returns>
    private int Add(ObjectMatrix p1, ObjectMatrix p2) {
      return Add(p1, p2, true);
    }

    /// <summary>
    /// Adds properties from p2 to properties p1.
    /// </summary>
    /// <param name="p1">destination-element</param>
    /// <param name="p2">source-element</param>
    /// <param name="update">flag to set overwriting feature (true) - or no overwriting (false)</param>
    /// <returns>0 if everything is ok</returns>
    private int Add(ObjectMatrix p1, ObjectMatrix p2, bool update) {
      if(p1 == null || p2 == null)
        return -1;
      int rc = 0;

      if(p2.Size() < 1) {
        return rc;
      }
      IDictionaryEnumerator eSect, eKey;
      object section, key;

      bool modified = false;
      eSect = p2.GetEnumerator();
      while(eSect.MoveNext()) {
        section = eSect.Key;
        eKey = p2.GetEnumerator(section);
        while(eKey.MoveNext()) {
          key = eKey.Key;
          if(update) {
            modified |= (p1.Put(section, key, p2.Get(section, key)) > 0);
          } else {
            modified |= (p1.PutNoUpdate(section, key, p2.Get(section, key)) > 0);
          }
        }
      }
      return rc;
    }

    /// <summary>
    /// Saves an object (every object implementing this toString()-method).
    /// </summary>
    /// <param name="res">filename to write</param>
    /// <returns>0 if all is ok - otherwise -1 for failure.</returns>
    private int Save(String res) {
      if(res == null) {
        m_ErrString = CWKLNG.NOWKT("Error UrlResource = NULL");
        return (-1);
      }
      // An empty set is not written, so the existing file is left as it is and the call still
      // returns 0.
      if(m_Properties.Size() < 1) {
        m_MsgString = CWKLNG.NOWKT("Properties Empty: ") + res;
        return 0;
      }
      lock(m_Instances) {
        //out put infomessage, if propertysets are stored
        m_MsgString = CWKLNG.NOWKT("Save Properties ") + res;
        try {
          using (StreamWriter outputFile = new StreamWriter(res)) {
            string section;
            IDictionaryEnumerator sectionenumerator;
            string key;
            string beanName;
            IDictionaryEnumerator keyenumerator;
            String encodedText;
            bool first = true;

            sectionenumerator = m_Properties.GetEnumerator();
            while(sectionenumerator.MoveNext()) {
              beanName = sectionenumerator.Key.ToString();
              if(first)
                first = false;
              else {
                outputFile.Write('\r');
                outputFile.Write('\n');
              }
              outputFile.Write('[');
              for(int k = 0; k<beanName.Length; k++)
                outputFile.Write(beanName[k]);
              outputFile.Write(']');
              outputFile.Write('\r');
              outputFile.Write('\n');
              outputFile.Flush();
              keyenumerator = m_Properties.GetEnumerator(beanName);
              while(keyenumerator.MoveNext()) {
                section = keyenumerator.Key.ToString();
                for(int k = 0; k<section.Length; k++)
                  outputFile.Write(section[k]);
                outputFile.Write('=');
                // Values are written with ToString. CR is dropped and LF is written as "&cr;" so
                // each value stays on one line; the loader must reverse this.
                encodedText = (m_Properties.Get(beanName, section)+"")??"";
                for(int k = 0; k<encodedText.Length; k++) {
                  if(encodedText[k] == '\r');
                  else if(encodedText[k] == '\n') {
                    outputFile.Write(CWKLNG.NOWKT("&cr;"));
                  }else {
                    outputFile.Write(encodedText[k]);
                  }
                }
                outputFile.Write('\r');
                outputFile.Write('\n');
                outputFile.Flush();
              }
            }
            outputFile.Close();
            // Called after the file is closed, so the rescan sees the finished file.
            WkEnvironment.StaticRescanFile(res);
          }
        }catch {
          return -1;
        }
      }
      return 0;
    }

    /// <summary>
    /// Splits the given string into its elements.
    /// </summary>
    /// <param name="strDaten">The string to break into array</param>
    /// <param name="strArrDaten">The result as array</param>
    /// <param name="iDatenAnz">The number of elements to expect</param>
    /// <param name="cDelim">The character to separate the elements in the string</param>
    private void DatenAufbereiten(string strDaten, CStringArray strArrDaten, int iDatenAnz, char cDelim) {
      string strWert;
      bool bLeer = false; // ist nur der erste Wert leer, werden die nach folgenden
      // werte uebernommen
      // alle uebergebenen including max, werden gelesen... und in das Array
      // uebernommen
      if (iDatenAnz > 30) {
        iDatenAnz = 30;
      }
      for (int i = 0; i < iDatenAnz; i++) {
        int iPos = strDaten.IndexOf(cDelim);
        if (iPos >= 0) {
          strWert = strDaten.Substring(0, iPos);
          strDaten = strDaten.Substring(iPos + 1);
        } else {
          // nur beim ersten muss zugekauft werden, sonst kommt leere dazu...
          if (!bLeer) {
            strWert = strDaten;
            bLeer = true;
          } else {
            strWert = "";
          }
        }

        // Each field has CWKLNG.HYQ replaced by the escaped form.
        strArrDaten.Add(strWert.Replace(CWKLNG.HYQ, CWKLNG.NOWKT("''")));
      } // for (iDatenAnz)

    }

    /// <summary>
    /// Retrieve a parameter value out of an ini file by positional parameter.
    /// The value in the ini-file comprises a comma seperated set of values which may contain 1 to n parameters.
    /// The method can extract the value by its so called "value-position".
    /// </summary>
    /// <param name="section">primarily section of the value.</param>
    /// <param name="strKey">keyname</param>
    /// <param name="iAnzIniValues">Number of max values contains the ini value</param>
    /// <param name="iIniValuePos">The value position of the result</param>
    /// <param name="strDefault">default-value</param>
    /// <returns>the value or the default if the value is not available</returns>
    public string GetIniValueFromPos(string section, string strKey, int iAnzIniValues, int iIniValuePos, string strDefault) {
      string strResult = null;

      string strContent = GetString(section, strKey, "");
      CStringArray iArrvalue = new CStringArray();
      // Prueft wie viele der Parameter da sind. Muss immer der gleiche Wert sein.
      // bzw muss mindestens der Ini-Wert so oft da sein wie er benötigt wird
      this.DatenAufbereiten(strContent, iArrvalue, iAnzIniValues, ',');

      // Wert ermitteln, moeglicherweise auch default value
      if (iIniValuePos < iArrvalue.Count) {
        strResult = ((string)iArrvalue[iIniValuePos]);
      }

      // Leerstring auf Default-Wert setzen
      if (string.IsNullOrEmpty(strResult)) {
        strResult = strDefault;
      }

      return strResult;
    }

  /// <summary>
  /// A missing key is stored with defaultVal and marks the set changed, so the default is written
  /// on the next save.
  /// </summary>
  public HashSet<string> GetSet(object section, object key, string defaultVal) {
      if(key == null)
        return WkUtil.ToHashSet(defaultVal);
      if(!m_Properties.Contains(section, key)) {
        m_Properties.Put(section, key, defaultVal);
        m_HasChanged = true;
        return WkUtil.ToHashSet(defaultVal);
      }
      return WkUtil.ToHashSet(m_Properties.GetString(section, key));
    }
  public HashSet<int> GetIntSet(object section, object key, string defaultVal) {
      if(key == null)
        return WkUtil.toIntHashSet(defaultVal);
      if(!m_Properties.Contains(section, key)) {
        m_Properties.Put(section, key, defaultVal);
        m_HasChanged = true;
        return WkUtil.toIntHashSet(defaultVal);
      }
      return WkUtil.toIntHashSet(m_Properties.GetString(section, key));
    }

    public string GetString(object section, object key, string defaultVal) {
      return WkUtil.ToString(Get(section, key, defaultVal));
    }

    /// <summary>
    /// Gets the String value from the ini-file.
    /// The parameter is comma seperated. Multiple values are accessed by the index.
    /// </summary>
    public string GetString(object section, object key, string defaultVal, int idx) {
      // A number stored by GetInt or GetDouble is read as its text. idx must be at least 0.
      string[] params1 = WkUtil.ToStringArray(WkUtil.ToString(Get(section, key, defaultVal)), ',');
      if(params1 == null)
        return defaultVal;
      if(params1.Length <= idx)
        return defaultVal;
      return params1[idx];
    }

    /// <summary>
    /// Registers comment, hidden flag, const flag and type String for the key, then reads it so the
    /// default is stored if missing. Returns true when the effective value equals the default. The
    /// string comparison is by value because both sides are typed string.
    /// </summary>
    public bool Register(bool isConst, bool bHidden, Object section, Object key, string defaultVal, string explanation) {
      string defaultstr = "";
      if(!string.IsNullOrEmpty(defaultVal)) {
        defaultVal = defaultVal.Trim();
        if(defaultVal.Length>0) {
          // Short defaults go on the same line after a colon; defaults of 10 or more characters go
          // on their own line.
          if(defaultVal.Length<10)
            defaultstr = (LNG.DE(CWKLNG.WKT_(31182))+CWKLNG.COLONBL+defaultVal);//default
          else
            defaultstr = (LNG.DE(CWKLNG.WKT_(31182))+CWKLNG.NOWKT(":\n")+defaultVal);//default
        }
      }
      // A comment is only set if none exists yet, because GetComment keeps the first one stored.
      if(!string.IsNullOrEmpty(explanation))
        if(!isConst)
          GetComment(section, key, explanation+CWKLNG.CR+defaultstr);
        else
          GetComment(section, key, explanation+CWKLNG.CR+defaultstr+CWKLNG.CR+LNG.DE(CWKLNG.WKT_(73460)));//const

      m_Hidden.Put(section, key, bHidden);
      m_Const.Put(section, key, isConst);
      GetDataType(section, key, typeof(System.String));
      return GetString(section, key, defaultVal)==defaultVal;
    }
    public bool Register(bool isConst, bool bHidden, Object section, Object key, int defaultVal, string explanation) {
      if(!string.IsNullOrEmpty(explanation))
        if(!isConst)
          GetComment(section, key, explanation+CWKLNG.CR
            +LNG.DE(CWKLNG.WKT_(31182))+CWKLNG.COLONBL+defaultVal+""); // default
        else
          GetComment(section, key, explanation+CWKLNG.CR
            +LNG.DE(CWKLNG.WKT_(31182))+CWKLNG.COLONBL+defaultVal+""
            +CWKLNG.CR+LNG.DE(CWKLNG.WKT_(73460))); // des kann nur geaendert werden, wenn der eintrag von hand geloescht wird
      // Unlike the string overload, hidden and const only set the flag if none exists yet, so the
      // first registration wins.
      IsHidden(section, key, bHidden);
      GetDataType(section, key, typeof(int));

      if(isConst) {
        m_Const.PutNoUpdate(section, key, true);
        // A hidden const value that already exists is forced back to the default. The
        // non-short-circuit '&' still gives a plain boolean AND here.
        if(m_Properties.Contains(section, key) & bHidden)
          m_Properties.Put(section, key, defaultVal);
      }

      return GetInt(section,key,defaultVal)==defaultVal;
    }
    public bool Register(bool isConst, bool bHidden, Object section, Object key, double defaultVal, string explanation) {
      if(!string.IsNullOrEmpty(explanation))
        if(!isConst)
          GetComment(section, key, explanation+CWKLNG.CR
            +LNG.DE(CWKLNG.WKT_(31182))+CWKLNG.COLONBL+defaultVal+""); // default
        else
          GetComment(section, key, explanation+CWKLNG.CR
            +LNG.DE(CWKLNG.WKT_(31182))+CWKLNG.COLONBL+defaultVal+""
            +CWKLNG.CR+LNG.DE(CWKLNG.WKT_(73460))); // des kann nur geaendert werden, wenn der eintrag von hand geloescht wird
      IsHidden(section, key, bHidden);
      GetDataType(section, key, typeof(System.Double));
      if(isConst) {
        m_Const.PutNoUpdate(section, key, true);
      }
      return GetDouble(section, key, defaultVal)==defaultVal;
    }

    protected double GetDouble(Object key, double defaultVal) {
      if(key == null)
        return defaultVal;
      return GetDouble(m_Section, key, defaultVal);
    }

    public double GetDouble(Object section, Object key, double defaultVal) {
      if(key == null)
        return defaultVal;
      lock(m_Properties) {
        if(!m_Properties.Contains(section, key)) {
          m_Properties.Put(section, key, defaultVal);
          m_HasChanged = true;
          return defaultVal;
        }
        return WkUtil.ToDouble(m_Properties.Get(section, key));
      }
    }

    /**
     * gets a double out o an ini-file, which may contain more than one comma seperated values.
     * @param section primary, indicates the section where the value is stored
     * @param key key-name
     * @param defaultVal default value
     * @param idx index, second key, indicates which comma-seperated value to return
     * @return retrieved element or defaultVal
     */
    public double GetDouble(Object section, Object key, double defaultVal, int idx) {
      if(key == null)
        return defaultVal;
      lock(m_Properties) {
        if(!m_Properties.Contains(section, key)) {
          m_Properties.Put(section, key, defaultVal);
          m_HasChanged = true;
          return defaultVal;
        }
        string[] params1 = WkUtil.ToStringArray(m_Properties.GetString(section, key), ',');
        if(params1 == null)
          return defaultVal;
        if(params1.Length <= idx)
          return defaultVal;
        return WkUtil.ToDouble(params1[idx]);
      }
    }

    protected double GetDouble(Object key) {
      return GetDouble(key, 0);
    }

    protected int GetInt(Object key, int defaultVal) {
      if(key == null)
        return defaultVal;
      return GetInt(m_Section, key, defaultVal);
    }

    public int GetInt(Object section, Object key, int defaultVal = 0) {
      if(key == null)
        return defaultVal;
      lock(m_Properties) {
        if(!m_Properties.Contains(section, key)) {
          m_Properties.Put(section, key, defaultVal);
          m_HasChanged = true;
          return defaultVal;
        }
        string val = WkUtil.ToString(m_Properties.Get(section, key));// it may contain ,
        if(string.IsNullOrEmpty(val))
          return 0;
        int p = val.IndexOf(',');
        // Only the part before the first comma counts: "5,7" gives 5. A value starting with a
        // comma is parsed whole. An empty stored value gives 0, not the default.
        if(p <= 0)
          return WkUtil.toInt(val);
        return WkUtil.toInt(val.Substring(0, p));
      }
    }

    /**
     * gets a int out o an ini-file, which may contain more than one comma seperated values.
     * @param section primary
     * @param key key-name
     * @param defaultVal default value
     * @param idx index of second key
     * @return retrieved element or defaultVal
     */
    public int GetInt(Object section, Object key, int defaultVal, int idx) {
      if(key == null)
        return defaultVal;
      lock(m_Properties) {
        if(!m_Properties.Contains(section, key)) {
          m_Properties.Put(section, key, defaultVal);
          m_HasChanged = true;
          return defaultVal;
        }
        string[] params1 = WkUtil.ToStringArray(m_Properties.GetString(section, key), ',');
        if(params1 == null)
          return defaultVal;
        if(params1.Length <= idx)
          return defaultVal;
        return WkUtil.toInt(params1[idx]);
      }
    }

    protected int GetInt(Object key) {
      return GetInt(key, 0);
    }

    /// <summary>
    /// Uses the default section from SetSection. A null default is neither stored nor marks the set
    /// changed.
    /// </summary>
    public object Get(object key, object defaultVal) {
      if(key == null)
        return null;
      lock(m_Properties) {
        if(m_Properties.Contains(m_Section, key))
          return m_Properties.Get(m_Section, key);
        if(defaultVal == null)
          return null;
        m_Properties.Put(m_Section, key, defaultVal);
        this.m_HasChanged = true;
      }
      return defaultVal;
    }

    /// <summary>
    /// Removes a key and its attached value from the current section.
    /// </summary>
    public bool Remove(object key) {
      lock(m_Properties) {
        return m_Properties.Remove(this.m_Section, key);
      }
    }

    /// <summary>
    /// Removes all values with keys, which are present inside the section given.
    /// </summary>
    public bool RemoveSection(object section) {
      lock(m_Properties) {
        return m_Properties.RemoveSection(section);
      }
    }

    /// <summary>
    /// Removes a key and its attached value.
    /// </summary>
    /// <param name="section">The section of the key given</param>
    /// <param name="key">The key to remove</param>
    /// <returns>true if the parameter is successfully found and removed</returns>
    public bool Remove(object section, object key) {
      lock(m_Properties) {
        return m_Properties.Remove(section, key);
      }
    }

    /// <summary>
    /// Query if a parameter can be changed or deleted.
    /// </summary>
    public bool IsEditable(Object section, Object key) {
      return !IsConst(section, key);
    }

    /// <summary>
    /// Query if a parameter is registered as const.
    /// </summary>
    public bool IsConst(Object section, Object key) {
      lock(m_Const) {
        if(!m_Const.Contains(section, key))
          return false;
        return (bool)m_Const.Get(section, key);
      }
    }

    /// <summary>
    /// Query if a comment exists for this kay
    /// </summary>
    /// <param name="section">in which section</param>
    /// <param name="key">current key setting</param>
    /// <returns></returns>
    public bool HasComment(Object section, Object key) {
      lock(m_Comments) {
        return m_Comments.Contains(section, key);
      }
    }

    /// <summary>
    /// Retrieve the comment for given key.
    /// </summary>
    public string GetComment(Object section, Object key, string strComment) {
      if(key == null)
        return null;
      lock(m_Comments) {
        if(m_Comments.Contains(section, key))
          return (string)m_Comments.Get(section, key);
        if(strComment == null)
          return null;//strComment===null in some cases,returning null saves the space otherwise used by null-comments.
        m_Comments.Put(section, key, strComment);
      }
      return strComment;
    }

    public System.Type GetDataType(Object section, Object key, System.Type defaultType) {
      if(key == null)
        return null;
      lock(m_DataTypes) {
        if(m_DataTypes.Contains(section, key))
          return (System.Type)m_DataTypes.Get(section, key);
        if((System.Type)defaultType == null)
          return null;
        m_DataTypes.Put(section, key, defaultType);
      }
      return defaultType;
    }
    /**
     * Returns whether this parameter is hidden and should not be examined.
     */
    public bool IsHidden(Object section, Object key, bool defaultValue) {
      if(key == null)
        return defaultValue;
      lock(m_Hidden) {
        if(m_Hidden.Contains(section, key))
          return (bool)m_Hidden.Get(section, key);
        m_Hidden.Put(section, key, defaultValue);
      }
      return defaultValue;
    }
    /**
     * Returns the data type registered for the given key.
     */
    public Type GetDataType(Object section, Object key) {
      return GetDataType(section, key, typeof(System.String));
    }

    /**
     * Returns requested Property.
     * The key is used with the given section.
     */
    public object Get(Object section, object key, object defaultVal) {
      if(key == null)
        return null;
      lock(m_Properties) {
        if(m_Properties.Contains(section, key))
          return m_Properties.Get(section, key);
        if(defaultVal == null)
          return null;
        m_Properties.Put(section, key, defaultVal);
        this.m_HasChanged = true;
      }
      return defaultVal;
    }

    /**
     * Returns whether a given Property as key exists in the current section.
     */
    public bool ContainsKey(object key) {
      if(key == null)
        return false;
      lock(m_Properties) {
        return m_Properties.Contains(m_Section, key);
      }
    }
    public bool ContainsKey(Object section, object key) {
      if(key == null)
        return false;
      lock(m_Properties) {
        return m_Properties.Contains(section, key);
      }
    }

    /**
     * Returns the section name in which a given Property exists the fist time.
     * Returns null in case the key is not present.
     * @return The section name or null
     */
    public string SectionOfKey(string key) {
      return (string)SectionOfKey((object)key);
    }
    public object SectionOfKey(object key) {
      if(key == null)
        return null;
      // Returns the first matching section in the matrix's enumeration order, which may differ
      // from the file order.
      foreach(object sect in this.Sections()) {
        lock(m_Properties) {
          if(m_Properties.Contains(sect, key)) {
            return sect;
          }
        }
      }
      return null;
    }
    public bool Set(object key, object value) {
      if(key == null || value == null)
        return false;
      lock(m_Properties) {
        m_Properties.Put(m_Section, key, value);
        this.m_HasChanged = true;
      }
      return true;
    }

    public bool Set(Object section, object key, object value) {
      if(key == null || value == null || section == null)
        return false;
      lock(m_Properties) {
        m_Properties.Put(section, key, value);
        this.m_HasChanged = true;
      }
      return true;
    }
    public bool Set(WkProperty props) {
      if(props == null)
        return false;
      // Locks the source only. Each value is still written through Set, which marks this set
      // changed. Keys are cast to string, so non-string keys throw.
      lock(props) {
        foreach(String section in props.Sections())
        foreach(String key in props.Keys(section))
        Set(section, key, props.Get(section, key, ""));
      }
      return true;
    }

    /// <summary>
    /// Returns the current debug level
    /// </summary>
    /// <param name="defaultLevel">return value in case the debunglevel is not set</param>
    /// <returns>integer value with debuglevel</returns>
    public int GetDebugLevel(int defaultLevel) {
      return GetInt(CWKLNG.NOWKT("DEBUG"), CWKLNG.NOWKT("level"), defaultLevel);
    }

    /// <summary>
    /// Returns the current support level
    /// </summary>
    /// <param name="defaultLevel">return value in case the supportlevel is not set</param>
    /// <returns>integer value with supportlevel</returns>
    public int GetSupportLevel(int defaultLevel) {
      return GetInt(CWKLNG.NOWKT("DEBUG"), CWKLNG.NOWKT("support"), defaultLevel);
    }

    /// <summary>
    /// Retrieve the language from the INI-file
    /// </summary>
    /// <returns>returns the language given in the ini-file or an empty-string</returns>
    public string GetLanguage(string deflng) {
      // An existing value is read directly. Otherwise deflng is stored and the set is marked
      // changed.
      if(this.m_Properties.Contains(CWKLNG.NOWKT("TEXT"), CWKLNG.NOWKT("LANG"))) {
        return m_Properties.GetString(CWKLNG.NOWKT("TEXT"), CWKLNG.NOWKT("LANG"));
      } else {
        return GetString(CWKLNG.NOWKT("TEXT"), CWKLNG.NOWKT("LANG"), deflng);
      }
    }
    #endregion
#region IDisposable Member

    /// <summary>
    /// Does nothing. Pending changes are saved only by the finalizer or an explicit Save.
    /// </summary>
    public void Dispose() {
    }

#endregion
  }
}
