/*
 * Collects one shooter's shots up to a fixed total and derives totals, inner-ten counts and
 * per-series sums from them. Shots fill the series in order, so shot i belongs to series i /
 * shotsperserie. CompareTo ranks results by these values: higher total first, then more inner
 * tens, then the better later series, then age category rank.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Shooting
{
    public class Result : IComparable
    {
        private Shooter _shooter;
        private List<Shot> _shots;
        private int _totalshots;
        private int _shotsperserie;
        private int _seriescount;

        public Shooter Shooter { get { return _shooter; } }
        public List<Shot> Shots { get { return _shots; } }

        public Result(Shooter shooter, int totalshots, int shotsperserie)
        {
            _shooter = shooter;
            _shots = new List<Shot>();
            _totalshots = totalshots;
            _shotsperserie = shotsperserie;
            // A series size of zero gives zero series instead of dividing by zero.
            if (_shotsperserie > 0)
            {
                _seriescount = _totalshots / _shotsperserie;
            }
            else
            {
                _seriescount = 0;
            }
        }

        // Schuss hinzufügen
        public void AddShot(Shot shot)
        {
            // Once the shot count reaches the total the layout allows, further shots raise an
            // exception instead of being stored.
            if (_shots.Count < _totalshots)
            {
                _shots.Add(shot);
            }
            else
            {
                throw new Exception(string.Format("Es sind bereits {0} Schüsse erfasst.", _totalshots));
            }
        }

        public int ShotCount { get { return _shots.Count; } }
        public int ShotsPerSerie { get { return _shotsperserie; } }
        public int SeriesCount { get { return _seriescount; } }

        public float Total { get { return _shots.Sum(sht => sht.Value); } }

        public int InnerTens { get { return _shots.Sum(sht => (sht.InnerTen ? 1 : 0)); } }

        public float LastSerieTotal()
        {
            float last = 0;
            // Only sums when at least one shot of the final series exists. For example, 60 shots
            // in series of 10 start the last series at index 50, so with 55 shots the five shots
            // 50 to 54 are summed.
            if (_shots.Count > _totalshots - _shotsperserie)
            {
                int startIndex = _totalshots - _shotsperserie;
                for (int i = startIndex; i < (startIndex + _shotsperserie); i++)
                {
                    if (i < _shots.Count)
                    {
                        last += _shots[i].Value;
                    }
                }
            }
            return last;
        }

        public float[] SerieTotals
        {
            get
            {
                float[] totals = new float[_seriescount];
                for (int i = 0; i < _seriescount; i++)
                {
                    totals[i] = 0;
                }
                // s is the current series and n counts its shots. After each full series s
                // advances, so a partly filled last series still gets its partial sum.
                int s = 0;
                int n = 0;
                for (int i = 0; i < _shots.Count; i++)
                {
                    totals[s] += _shots[i].Value;
                    n++;
                    if (n == _shotsperserie)
                    {
                        s++;
                        n = 0;
                    }
                }
                return totals;
            }
        }

        public float SerieTotal(int serieNr)
        {
            // Series numbers are zero-based here.
            int startindex = serieNr * _shotsperserie;
            float total = 0f;
            for (int i = 0; i < _shotsperserie; i++)
            {
                total += _shots[startindex + i].Value;
            }
            return total;
        }

        public int CompareTo(Object obj)
        {
            Result otherResult = (Result)obj;
            int m = Total.CompareTo(otherResult.Total);
            if (m != 0)
            {
                return -m;
            }
            m = InnerTens.CompareTo(otherResult.InnerTens);
            if (m != 0)
            {
                return -m;
            }
            float[] thisSerieTotals = this.SerieTotals;
            float[] otherSerieTotals = otherResult.SerieTotals;
            // Series are compared from the last back to the first, so when totals and inner tens
            // are equal the better final series wins.
            for (int i = this._seriescount - 1; i >= 0; i--)
            {
                m = thisSerieTotals[i].CompareTo(otherSerieTotals[i]);
                if (m != 0)
                {
                    return -m;
                }
            }
            // Alterskategorie
            m = this.Shooter.AltersKat.Rang.CompareTo(otherResult.Shooter.AltersKat.Rang);
            if (m != 0)
            {
                return (m);
            }
            return 0;
        }
    }
}
