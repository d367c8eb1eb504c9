/*
 * Groups tour, position and VE identifiers, a count and a pack type with a list of
 * TOURVE_SCANBARCODE entries that starts empty.
 */
using System.Collections.Generic;
namespace BusinessLogik
{
  public class TOURVE_BEWEGUNGS_DATEN
  {
    public string strTourID;
    public string strTourPosID;
    public string strVEID;
    public int iVEBewegAnzahl;
    public string strVEBewegPackart;
    public List<TOURVE_SCANBARCODE> m_aTourVEBarcodes;
    public TOURVE_BEWEGUNGS_DATEN()
    {
      this.m_aTourVEBarcodes = new List<TOURVE_SCANBARCODE>();
    }
  }
}
