/*
 * Splits a pipe-separated info string for one tour position into three fixed hint fields plus a
 * list of order texts, and renders them as a CRLF-separated text block. The constructor fills the
 * fields by segment position, and IsEmpty reports whether any segment held text. ToText returns an
 * empty string when IsEmpty is true. Otherwise it looks up the station name in the Tourstation
 * table, then appends the headline, the station name, the three hints and the order texts, which
 * can be filtered by order prefix.
 */
using System;
using System.Collections.Generic;
using System.Text;
using JalreRio;

namespace BusinessLogik
{
  public class CTourPosHinweise
  {
    public String strTouposID { get; private set; }
    private String strKundenspezifischerHinweistext;
    private String strTexteDispostelle;
    private String strBeschraenkungen;
    /// <summary>
    /// Stays null when the constructor gets a null or empty info string; IsEmpty and ToText treat
    /// null like an empty list.
    /// </summary>
    private List<String> aAuftragstexte;

    public CTourPosHinweise(String touposID, String strVKSTInfo)
    {
      strTouposID = touposID;
      strKundenspezifischerHinweistext = String.Empty;
      strTexteDispostelle = String.Empty;
      strBeschraenkungen = String.Empty;
      // This early return leaves the three text fields as empty strings and aAuftragstexte null.
      if(String.IsNullOrEmpty(strVKSTInfo))
      {
        return;
      }
      aAuftragstexte = new List<string>();
      //Hinweistexte aufsplitten;
      String[] arrHinweise = strVKSTInfo.Split('|');
      String strActText;
      for(int i = 0; i < arrHinweise.Length; i++)
      {
        strActText = arrHinweise[i].Trim();
        if(strActText.Length == 0)
        {
          continue;
        }
        // The segment's position, not a count of non-empty segments, picks the field, because
        // blank segments are skipped but still use up their index. Example: "A||C|D|E" gives hint
        // text A, no dispatcher text, restrictions C, and order texts D and E.
        switch(i)
        {
          case 0:
            strKundenspezifischerHinweistext = strActText;
            break;
          case 1:
            strTexteDispostelle = strActText;
            break;
          case 2:
            strBeschraenkungen = strActText;
            break;
          default:
            aAuftragstexte.Add(strActText);
            break;
        }
      }
    }

    public bool IsEmpty()
    {
      return String.IsNullOrEmpty(strKundenspezifischerHinweistext)
          && String.IsNullOrEmpty(strTexteDispostelle)
          && String.IsNullOrEmpty(strBeschraenkungen)
          && (aAuftragstexte == null || aAuftragstexte.Count == 0);
    }

    /// <summary>
    /// Doubles single quotes so the value can be placed inside a quoted SQL literal.
    /// </summary>
    private static String SqlEscape(String value)
    {
      return value == null ? null : value.Replace("'", "''");
    }

    public String ToText(String headline, HashSet<String> aAuftraegeZuLaden)
    {
      if(IsEmpty())
      {
        return String.Empty;
      }

      String strTourPOS = String.Empty;
      String strSql = String.Format(PrabordDB.CWKLNG.NOWKT("SELECT TOURPOS_NAME1 FROM Tourstation WHERE TOURPOS_ID = '{0}'"), SqlEscape(strTouposID));
      using (CDbCursorSql aCursor = new CDbCursorSql())
      {
        aCursor.Open(strSql);
        // If no row matches, strTourPOS stays empty and no station line is written.
        if(aCursor.MoveFirst())
        {
          strTourPOS = aCursor.GetString("TOURPOS_NAME1").Trim();
        }
      }

      if(headline == null)
      {
        headline = String.Empty;
      }

      StringBuilder aSB = new StringBuilder();
      // A headline made only of whitespace is dropped, but a non-blank headline is appended
      // untrimmed.
      if(!String.IsNullOrEmpty(headline.Trim()))
      {
        aSB.Append(headline);
        aSB.Append(CWKLNG.CRLF);
      }
      if(!String.IsNullOrEmpty(strTourPOS))
      {
        aSB.Append(strTourPOS);
        aSB.Append(CWKLNG.CRLF);
      }
      if(strKundenspezifischerHinweistext.Length > 0)
      {
        aSB.Append(strKundenspezifischerHinweistext);
        aSB.Append(CWKLNG.CRLF);
      }
      if(strTexteDispostelle.Length > 0)
      {
        aSB.Append(strTexteDispostelle);
        aSB.Append(CWKLNG.CRLF);
      }
      if(strBeschraenkungen.Length > 0)
      {
        aSB.Append(strBeschraenkungen);
        aSB.Append(CWKLNG.CRLF);
      }
      if(aAuftragstexte == null || aAuftragstexte.Count == 0)
      {
        return aSB.ToString();
      }
      String strActText;
      for(int i = 0; i < aAuftragstexte.Count; i++)
      {
        strActText = aAuftragstexte[i];
        // With a null set, every order text is written. With a set, a text is written only if it
        // starts with one of the set's non-empty entries, so an empty set writes none. Example:
        // {"4711"} keeps "4711 Palette" and drops "4800 Karton".
        if(aAuftraegeZuLaden != null)
        {
          bool bDieserOrder = false;
          foreach(String strOrder in aAuftraegeZuLaden)
          {
            if(strOrder.Length == 0)
            {
              continue;
            }
            if(strActText.StartsWith(strOrder))
            {
              bDieserOrder = true;
              break;
            }
          }
          if(!bDieserOrder)
          {
            continue;
          }
        }
        // The previous line already ends with CRLF, so this leading CRLF leaves an empty line
        // before each labelled order text.
        aSB.Append(CWKLNG.CRLF);
        aSB.Append(LNG.DE(CWKLNG.WKT_(540)));
        aSB.Append(CWKLNG.COLONBL);
        aSB.Append(strActText);
        aSB.Append(CWKLNG.CRLF);
      }
      return aSB.ToString();
    }
  }
}
