/*
 * Plain data holder for one tour position. It holds identifiers, customer arrival and departure
 * times, arrival kilometers and the Bargeld, Retouren, Pfand, RetourenPfand and Leergut amounts.
 * The constructor sets every string to empty and every number to 0, and ToString prints the
 * position id followed by those five amounts.
 */
using JalreRio;
namespace BusinessLogik
{
  public class TOURPOS_BEWEGUNGS_DATEN
  {
    public string strTourID;
    public string strTourPosID;
    public double dLademengeQuelle;
    public string strTDN;
    public string strATNr;
    public COleDateTime odtKundeAnkunft;
    public COleDateTime odtKundeAbfahrt;
    public string strXFNr;
    public double dKmAnkunftKunde;
    public double dBargeld;
    public double dRetouren;
    public double dPfand;
    public double dRetourenPfand;
    public double dLeergut;
    public string strSeqNrPOR;
    public string strSeqNrESP;
    public TOURPOS_BEWEGUNGS_DATEN()
    {
      this.strTourID = "";
      this.strTourPosID = "";
      this.strTDN = "";
      this.strATNr = "";
      this.strXFNr = "";
      this.dLademengeQuelle = 0.0;
      this.odtKundeAnkunft = new COleDateTime();
      this.odtKundeAbfahrt = new COleDateTime();
      this.dKmAnkunftKunde = 0.0;
      this.dBargeld = 0.0;
      this.dRetouren = 0.0;
      this.dPfand = 0.0;
      this.dRetourenPfand = 0.0;
      this.dLeergut = 0.0;
      this.strSeqNrPOR = "";
      this.strSeqNrESP = "";
    }
    public override string ToString()
    {
      // Each amount uses "#0.00", so 0.5 prints as 0.50 and 12 as 12.00.
      return "TOURPOS_BEWEGUNGS_DATEN " + this.strTourPosID + " Bargeld=" + this.dBargeld.ToString("#0.00") + " Retouren=" + this.dRetouren.ToString("#0.00") + " Pfand=" + this.dPfand.ToString("#0.00") + " RetourenPfand=" + this.dRetourenPfand.ToString("#0.00") + " Leergut=" + this.dLeergut.ToString("#0.00");
    }
  }
}
