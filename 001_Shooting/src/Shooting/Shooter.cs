/*
 * Represents a competitor whose age category is rebuilt from the birth year and a fixed
 * competition year whenever the birth year is set. A shooter can be built from separate fields or
 * from a comma-separated line of the form IniString writes. Two shooters compare by their ToString
 * text.
 */
using System;
using System.Linq;

namespace Shooting
{
	public class Shooter : IComparable
	{
		private string _name = "";
		private int _geburtsjahr = 2099;
		private int _wettkampfjahr = 2099;
        private AltersKategorie _alterKategorie;
		private Genders _gender;

		// Properties

		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}

		public Genders Gender
		{
			get { return _gender; }
			set { _gender = value; }
		}

		public int GeburtsJahr
		{
			get { return _geburtsjahr; }
			set
			{
				_geburtsjahr = value;
				_alterKategorie = new AltersKategorie(value, _wettkampfjahr);
			}
		}

		public AltersKategorie AltersKat
		{
			get { return _alterKategorie; }
		}


		public Shooter(string name, Genders gender, int geburtsjahr, int wettkampfjahr)
		{
			// Must be set before GeburtsJahr, whose setter reads it to build the category.
			_wettkampfjahr = wettkampfjahr;
			Name = name;
			Gender = gender;
			GeburtsJahr = geburtsjahr;
		}

		public Shooter(string inistring, int wettkampfjahr)
		{
			string[] attribs = inistring.Split(',');
			// Expects name, gender and year, e.g. "X, m, 1985". Any other field count leaves the
			// initial values and creates no category.
			if (attribs.Count() == 3)
			{
				_wettkampfjahr = wettkampfjahr;
				Name = attribs[0].Trim();
				// Any gender letter other than M, in either case, becomes female.
				Gender = attribs[1].Trim().ToUpper().Equals("M") ? Genders.male : Genders.female;
				GeburtsJahr = Convert.ToInt16(attribs[2].Trim());
			}
		}


		public string IniString()
		{
			return (string.Format("{0},{1},{2}", _name, (_gender.Equals(Genders.male) ? "m" : "f"), _geburtsjahr));
		}


		public override string ToString()
        {
            return (string.Format("{0}, {1}'{2}", _name, _alterKategorie.Kat.ToString(), _geburtsjahr % 100));
        }

		public int CompareTo(Object obj)
		{
			Shooter otherShooter = (Shooter)obj;
			string mystring = this.ToString();
			string otherString = otherShooter.ToString();
			return (mystring.CompareTo(otherString));
		}

	}
}
