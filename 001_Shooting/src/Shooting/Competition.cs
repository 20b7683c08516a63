/*
 * Holds one competition's shot layout and a list of per-shooter results, creating a result the
 * first time a shooter shoots. AddShot routes each shot through AddShooter. AddShooter finds the
 * shooter via ResultIndex and, if none matches, appends a new Result sized for the competition's
 * shot count. Ranking lists sort results by Result's ordering, optionally filtered by age
 * category.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace Shooting
{
    public class Competition
    {
        private DateTime _datum;
        private int _shotcount;
        private int _seriescount;
        private int _shotsperserie;
		private List<Result> _results;

        private static List<AltersKategorien> _katListe;

        // Properties

        public DateTime Datum { get { return _datum; } }
        public int ShotCount { get { return _shotcount; } }
        public int ShotsPerSerie { get { return _shotsperserie; } }
        public int SeriesCount { get { return _seriescount; } }
        public List<Result> Results { get { return _results; } }


        // Constructor

        public Competition(DateTime datum, int series, int shotsperserie)
        {
            _datum = datum;
            _seriescount = series;
            _shotsperserie = shotsperserie;
            _shotcount = series * shotsperserie;
            _results = new List<Result>();
        }

        /// <summary>
        /// Linear search that returns the list position of the first result whose shooter compares
        /// equal (same ToString text), or -1 if there is none.
        /// </summary>
        public int ResultIndex(Shooter shooter)
        {
            int index = 0;
            int result = -1;
            // Tn in Results suchen
            foreach (Result r in _results)
            {
                if (r.Shooter.CompareTo(shooter) == 0)
                {
                    result = index;
                    break;
                }
                index++;
            }
            return result;
        }

        // Schützen hinzufügen falls noch nicht vorhanden
        // Gibt den Index zurück
        public int AddShooter(Shooter shooter)
        {
            int resultindex = ResultIndex(shooter);

            if (resultindex < 0)
            {
                Result newResult = new Result(shooter, _shotcount, _shotsperserie);
                _results.Add(newResult);
                return _results.Count - 1;
            }
            return resultindex;
        }

        // Schuss für Schützen erfassen
        public void AddShot(Shooter shooter, Shot shot)
        {
            int resultindex = AddShooter(shooter);
            _results[resultindex].AddShot(shot);
        }

        /// <summary>
        /// Reads the static category list set by the filtered RankingList, so that list is shared
        /// by every Competition and must be set before FindAll runs.
        /// </summary>
        private static bool KatFilter(Result r)
        {
            return _katListe.Contains(r.Shooter.AltersKat.Kat);
        }

		public List<Result> RankingList()
		{
			// Sorts the stored results list itself rather than a copy, so the order seen through
			// Results changes as well.
			List<Result> resultlist =_results;
			resultlist.Sort();
			return resultlist;
		}

        public List<Result> RankingList(List<AltersKategorien> kategorien)
        {
            _katListe = kategorien;
            // FindAll returns a new list, so sorting it here leaves Results in insertion order.
            List<Result> resultlist = _results.FindAll(KatFilter);
            resultlist.Sort();
            return resultlist;
        }

    }
}
