/*
 * Plain data holder for tour-level values. It holds start and end kilometers, the toll value at
 * tour end, tank levels, certificate ids, production and loading dates, tour start and end times
 * and a feedback file name. Strings start empty and numbers start at 0, except the tour-start tank
 * level.
 */
using JalreRio;

namespace BusinessLogik
{
  public class TOUR_BEWEGUNGS_DATEN
  {
    public string strTourID;
    public double dKmTourStart;
    public double dKmTourEnde;
    public double dMautTourEnde;
    public int iTankFuellstandVorLetzerQuelle;
    public int iTankFuellstandTourStart;
    public int iTankFuellstandTourEnde;
    public string strXENr;
    public string strZertifikatID1;
    public string strZertifikatID2;
    public int iAktTourPosUnterbrochen;
    public COleDateTime odtProduktionsDatum;
    public COleDateTime odtVerladeDatum;
    public COleDateTime odtDateTimeTourStart;
    public COleDateTime odtDateTimeTourEnde;
    public string strRueckmeldeDatei;

    public TOUR_BEWEGUNGS_DATEN()
    {
      this.strTourID = "";
      this.strXENr = "";
      this.strZertifikatID1 = "";
      this.strZertifikatID2 = "";
      this.dKmTourStart = 0.0;
      this.dKmTourEnde = 0.0;
      this.dMautTourEnde = 0.0;
      this.iTankFuellstandVorLetzerQuelle = 0;
      // -1 here sets the tour-start tank level apart from the other levels, which start at 0.
      this.iTankFuellstandTourStart = -1;
      this.iTankFuellstandTourEnde = 0;
      this.iAktTourPosUnterbrochen = 0;
      // The four date fields are handed to COleDateTime.SetStatusInvalid here rather than being
      // assigned a value.
      COleDateTime.SetStatusInvalid(this.odtProduktionsDatum);
      COleDateTime.SetStatusInvalid(this.odtVerladeDatum);
      COleDateTime.SetStatusInvalid(this.odtDateTimeTourStart);
      COleDateTime.SetStatusInvalid(this.odtDateTimeTourEnde);
      this.strRueckmeldeDatei = "";
    }
  }
}
