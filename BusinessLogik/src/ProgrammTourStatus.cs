/*
 * Wraps an integer tour state and maps the four known state codes, and any other value, to
 * localized display text.
 */
using System;
using JalreRio;

namespace BusinessLogik
{
  public class ProgrammTourStatus
  {
    public int Status { get; private set; }

    private String m_Fahrer;
    private String m_Beifahrer;

    public const int eKeineTour = 0;
    public const int eTourVorhanden = 1;
    public const int eTourAktiv = 2;
    public const int eTourAbschliessen = 3;

    public ProgrammTourStatus(int status)
    {
      Status = status;
    }

    /// <summary>
    /// Codes outside 0 to 3 fall to the default text instead of throwing, so any stored number
    /// yields some text.
    /// </summary>
    public static String ToString(int status)
    {
      switch(status)
      {
        case eKeineTour:
          return LNG.DE(CWKLNG.WKT_(73425));/*Keine Tour vorhanden*/
        case eTourVorhanden:
          return LNG.DE(CWKLNG.WKT_(73426));//Tour ist vorhanden
        case eTourAktiv:
          return LNG.DE(CWKLNG.WKT_(73427));//Tour ist akiv
        case eTourAbschliessen:
          return LNG.DE(CWKLNG.WKT_(23786));//'Tour abschließen'
        default:
          return LNG.DE(CWKLNG.WKT_(73428));//Unbekannt
      }
    }

    /// <summary>
    /// Delegates to the static overload so an instance and a bare code give the same text.
    /// </summary>
    public override string ToString()
    {
      return ToString(Status);
    }
  }
}
