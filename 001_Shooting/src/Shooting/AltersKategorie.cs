/*
 * Maps a shooter's age in the competition year to an age category, a display name and a rank,
 * which result sorting uses as its last tiebreak.
 */
namespace Shooting
{
    public class AltersKategorie
    {
		private AltersKategorien _altersKat = AltersKategorien.E;
		private int _katRang = 7;
		private string _katBezeichnung = "Kat?";

        // properties
        public AltersKategorien Kat { get { return _altersKat; } }
        public int Rang { get { return _katRang; } }
		public string Bezeichnung { get { return _katBezeichnung; } }


        /// <summary>
        /// Age is the plain difference of the two years. For example, born 2008 and competing in
        /// 2024 gives 16, which lands in the JJ branch with rank 2. Every integer age hits one of
        /// the branches, so the initial field values are always replaced.
        /// </summary>
        public AltersKategorie(int geburtsjahr, int wettkampfjahr)
        {
            int alter = wettkampfjahr - geburtsjahr;

            if (alter <= 14)
            {
				_altersKat = AltersKategorien.U;
				_katRang = 1;
                _katBezeichnung = "Schüler";
            }
            else if (alter <= 16)
            {
				_altersKat = AltersKategorien.JJ;
				_katRang = 2;
                _katBezeichnung = "Jugendliche";
            }
            else if (alter <= 20)
            {
				_altersKat = AltersKategorien.J;
				_katRang = 3;
                _katBezeichnung = "Junioren";
            }
            else if (alter < 45)
            {
				// Rank does not rise with age: Elite gets 7, and the older categories count back
				// down to 4.
				_altersKat = AltersKategorien.E;
				_katRang = 7;
                _katBezeichnung = "Elite";
            }
            else if (alter < 60)
            {
				_altersKat = AltersKategorien.S;
				_katRang = 6;
                _katBezeichnung = "Senioren";
            }
            else if (alter < 70)
            {
				_altersKat = AltersKategorien.V;
				_katRang = 5;
                _katBezeichnung = "Veteranen";
            }
            else if (alter >= 70)
            {
				_altersKat = AltersKategorien.SV;
				_katRang = 4;
                _katBezeichnung = "Seniorveteranen";
            }

        }

    }
}
