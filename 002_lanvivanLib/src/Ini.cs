using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace lanvivan.Lib
{
	/// <summary>
	/// Zugreifen auf eine Windows ini-Datei.
	/// Die Datei wird im aktuellen Pfad als 'filename'
	/// abgelegt. Festlegen der Sektion durch 'section'. 
	/// Paare werden als [key] [=] [value] gelesen und geschrieben.
	/// Singleton-Class, gelegentlich sollte aber Refresh aufgerufen werden.
	/// Kongruent mit der C++-Class.
	/// </summary>
	public class Ini
	{
		private static Ini instance = null;
		private static readonly object padlock = new object();
		private static readonly object readlock = new object();

		private ArrayList _Sections;
		private ArrayList _Zeilen;
		private string _Context = "";
		private string _Filename = "";
		private string _DefaultFilename = "";
		internal static string _apppath = "";
		/// <summary>
		/// Name jeder Section wird in eigenem Objekt festgehalten 
		/// und listet wiederum alle Keys.
		/// </summary>
		public class Section
		{
			private string _Name;
			public ArrayList Keys;
			private int _zeilenNr;

			public string Name
			{
				get { return _Name; }
			}

			public int ZeilenNr
			{
				get { return _zeilenNr; }
			}

			/// <summary>
			/// Speichert Name der section. Keys für jede Zeile angelegt.
			/// </summary>
			/// <param name="sName">Name der section</param>
			/// <param name="zeilenNr">1. Zeile der section im File</param>
			public Section(string sName, int zeilenNr)
			{
				_Name = sName;
				Keys = new ArrayList();
				_zeilenNr = zeilenNr;
			}

			/// <summary>
			/// Aufnahme eines neuen Key-Elementes.
			/// </summary>
			/// <param name="k">Key zum Aufnehmen</param>
			public bool AddKey(Key k)
			{
				try
				{
					Keys.Add(k);
				}
				catch (Exception e)
				{
					throw e;
				}
				return true;
			}

			public bool KeyExists(string sKey)
			{
				string key = keyName(sKey);
				foreach (Key k in Keys)
				{
					if (k.Name.Equals(key))
						return true;
				}
				return false;
			}

			public Key GetKey(string sKey)
			{
				string key = keyName(sKey);
				foreach (Key k in Keys)
				{
					if (k.Name.Equals(key))
						return k;
				}
				return null;
			}
		}

		/// <summary>
		/// Key-Name, Wert(immer als string) und Kommentar.
		/// setValue mit Auswertung "$APPPATH".
		/// </summary>
		public class Key
		{
			private string _Name;
			private string _StringValue;
			private string _Kommentar;
			private int _zeilenNr;

			public string Name { get { return _Name; } }

			public string StringValue
			{
				get { return _StringValue; }
				set
				{
					// 17.04.2019 Ersetzen durch $APPPATH
					string s = value;
					int n = s.IndexOf(Ini._apppath);
					if (n >= 0)
						s = s.Replace(Ini._apppath, "$APPPATH");
					_StringValue = s;
				}
			}

			public string Kommentar
			{
				get { return _Kommentar; }
				set { _Kommentar = value; }
			}

			public int ZeilenNr
			{
				get { return _zeilenNr; }
			}

			public Key(string sName, string sValue, string sKommentar, int zeilenNr)
			{
				_Name = sName;
				_StringValue = sValue;
				_Kommentar = sKommentar;
				_zeilenNr = zeilenNr;
			}

			/// <summary>
			/// Wert aktualisieren
			/// </summary>
			/// <param name="sValue">Neuer Wert</param>
			public void SetValue(string sValue)
			{
				// 17.04.2019 Ersetzen durch $APPPATH
				int n = sValue.IndexOf(Ini._apppath);
				if (n >= 0)
					sValue = sValue.Replace(Ini._apppath, "$APPPATH");
				_StringValue = sValue;
			}

			/// <summary>
			/// String für den Wert
			/// </summary>
			/// <returns>Wert, bei führenden oder folgenden Leerzeichen in Anführungszeichen</returns>
			public override string ToString()
			{
				// Text with leading or trailing whitespace is written in quotes so that isKey,
				// which strips one pair of surrounding quotes, reads it back unchanged, e.g. " a"
				// is written as "\" a\"".
				string s = _StringValue.Trim();
				if (s.Equals(_StringValue))
					return _StringValue;
				else
					return "\"" + _StringValue + "\"";
			}
		} // class Key

		/// <summary>
		/// Privater Konstruktor für SIngleton-Klasse
		/// </summary>
		private Ini()
		{
			_Sections = new ArrayList();
			_Zeilen = new ArrayList();
			_Context = "";
			SetDefaultFilename();
		}

		public static Ini Instance  // Wird die Singleton-Class
		{
			get
			{
				if (instance == null)
				{
					lock (padlock) 
					{
						if (instance == null)
						{
							instance = new Ini();
						}
					}
				}
				return instance;
			}
		}

		public string AppPath
		{ get { return _apppath; } }
		
		//------------------------------------------------ zeilenweise Bearbeitung

		private string strip(string s)  // Trailer abschneiden
		{ 
			// Tabs become spaces and everything from the first "//" onward is dropped, even inside
			// quotes, so a value can never contain "//".
			s = s.Replace("\t", " ");
			int n = s.IndexOf("//");
			if (n >= 0)
				s = s.Remove(n, s.Length - n);
			s = s.Trim();
			return s;
		}

		private bool isSection(string zeile, ref string sect)  // Section markiert?
		{
			sect = "";
			string s = strip(zeile);
			// "[]" is not a section, because the closing bracket must come after at least one name
			// character. Names are stored in upper case.
			if (s.Length > 0 && s.Substring(0, 1).Equals("[")) {
				int n = s.IndexOf("]");
				if (n > 1) {
					sect = s.Substring(1, n-1);
					sect = sect.ToUpper();
					return true; }
			}
			return false;
		}

		/// <summary>
		/// Test auf Wert-Zuweisung mit oder ohne "
		/// </summary>
		/// <param name="zeile"></param>
		/// <param name="key"></param>
		/// <param name="wert"></param>
		/// <param name="kommentar"></param>
		/// <returns></returns>
		private bool isKey(string zeile, ref string key, ref string wert, ref string kommentar)  // Wert gesetzt?
		{
			key = "";
			wert = "";
			kommentar = "";
			string s = strip(zeile);
			int n = s.IndexOf("=");
			// A line that starts with "=" has no key name and is not treated as a key.
			if (n >= 1) {
				key = s.Substring(0, n);
				key = keyName(key);
				wert = s.Substring(n+1).Trim();
				if (wert.Length > 0 &&
					wert.Substring(0,1).Equals("\"") &&
					wert.Substring(wert.Length-1,1).Equals("\"")) {
					wert = wert.Substring(1,wert.Length-2);      // " entfernen
				}
				// The comment is taken from the raw line, not the stripped one, so its tabs and
				// spaces are kept as written.
				n = zeile.IndexOf("//");
				if (n > 1)
					kommentar = zeile.Substring(n+2); 
				return true;
			}
			return false;
		}

		public void SetDefaultFilename()
		{
			try {
				// Für App-Inis
				string s = Application.ExecutablePath;
				// This assumes a four-character extension such as ".exe", so "Tool.exe" becomes
				// "Tool.ini" next to the program.
				s = s.Remove(s.Length-4, 4);
				_Filename = s + ".ini"; 
				_DefaultFilename = s + ".ini"; 
				_apppath = Application.StartupPath;
				// When the start path contains "SOURCE" in any case, the path is cut just before
				// the separator that precedes it, e.g. "X\source\bin" becomes "X". The check is n
				// > 0, so a match at position 0 is not cut.
				int n = _apppath.ToUpper().IndexOf("SOURCE");
				if (n > 0) {
					_apppath = _apppath.Substring(0, n-1);
				}
				// This clears the loaded lists so that the next access reads the new file.
				Refresh();
			}
			catch { }
		}

		private string RemoveKlammern(string s)
		{
			string res = s;
			int n;
			do {
				n = res.IndexOf('[');
				if (n >= 0) res = res.Remove(n, 1);
			} while (n >= 0);
			do {
				n = res.IndexOf(']');
				if (n >= 0) res = res.Remove(n, 1);
			} while (n >= 0);
			return res;
		}

		private string sectName(string sSection)  // Name normieren
		{
			string s = sSection.ToUpper();
			s = s.Trim();
			s = RemoveKlammern(s);
			return s;
		}

		private string sectNameContext(string sSection)  // Name mit Context normieren
		{
			string s = sectName(sSection);
			string sContext = s;
			if (!_Context.Equals(""))
				sContext = s + "." + _Context;
			return sContext;
		}

		private static string keyName(string sKey)  // Name normieren
		{
			string s = sKey.ToUpper();
			s = s.Trim();
			return s;
		}

		//-------------------------------------- getinifile nach Bedarf füllen
		private void getinifile()
		{
			// Loading is lazy. An empty file leaves the line list empty, so it is read again on
			// every access. The lock keeps two first accesses from reading it twice.
			lock(padlock)
				if (_Zeilen.Count == 0)
					ReadFile();
		}
		//------------------------------------------------------ Datei-Scan-Funktionen

		/// <summary>
		/// Test auf Vorhandensein einer Grp-Section im File.
		/// </summary>
		/// <param name="sSection">Zu testender Name</param>
		/// <returns>true, wenn section im File</returns>
		public bool SectionExists(string sSection)
		{
			getinifile();
			string s = sectName(sSection);
			// Lock order is always readlock before padlock, because GetString and SetString call
			// this while they hold readlock.
			lock(padlock)
			{
				foreach (Section sec in _Sections)
				{
					if (sec.Name.Equals(s))
						return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Schickt die angeforderte Grp-Section zurück
		/// </summary>
		/// <param name="sSection">Name der Section</param>
		/// <returns>null bei Fehler</returns>
		public Section GetSection(string sSection)
		{
			getinifile();
			string s = sectName(sSection);
			lock(padlock)
			{
				foreach (Section sec in _Sections)
				{
					if (sec.Name.Equals(s))
						return sec;
				}
			}
			return null;
		}
		//---------------------------------- Oeffent. Funktionen --------------------
		
		/// <summary>
		/// Löscht Arrays und damit wird string neu geladen
		/// </summary>
		public void Refresh()
		{
			lock(padlock) 
			{
				_Zeilen.Clear();
				_Sections.Clear();
			}
		}

		/// <summary>
		/// Logischen Wert lesen
		/// </summary>
		/// <param name="section"></param>
		/// <param name="key"></param>
		/// <param name="bDefault">Standardwert</param>
		/// <returns>Den Wert, der für Key gespeichert ist, als logischen Wert.</returns>
		public bool GetBool(string section, string key, bool bDefault)
		{
			string s = "";
			try
			{
				// The default goes through ToString and back, and Convert uses the current
				// culture. An OverflowException from the conversion is not wrapped here.
				s = this.GetString(section, key, bDefault.ToString());
				bool res = System.Convert.ToBoolean(s);
				return res;
			}
			catch (System.FormatException e)
			{
				throw new System.FormatException("\n" + section + "\n"
					+ key + "\nValue is not a boolean!", e);
			}
		}

		/// <summary>
		/// Ganzzahl lesen
		/// </summary>
		/// <param name="section"></param>
		/// <param name="key"></param>
		/// <param name="iDefault">Standardwert</param>
		/// <returns>Den Wert, der für Key gespeichert ist, als Ganzzahl.</returns>
		public int GetInt(string section, string key, int iDefault)
		{
			string s = "";
			try
			{
				// A value that is outside the Int32 range throws OverflowException, not the
				// FormatException that is caught below.
				s = this.GetString(section, key, iDefault.ToString());
				int res = System.Convert.ToInt32(s);
				return res;
			}
			catch (System.FormatException e)
			{
				throw new System.FormatException("\n" + section + "\n"
					+ key + "\nValue is not an Int!", e);
			}
		}

		/// <summary>
		/// Fließkommazahl lesen
		/// </summary>
		/// <param name="section"></param>
		/// <param name="key"></param>
		/// <param name="dDefault">Standardwert</param>
		/// <returns>Den Wert, der für Key gespeichert ist, als Fließkommazahl.</returns>
		public double GetDouble(string section, string key, double dDefault)
		{
			string s = "";
			try
			{
				// The default is formatted with the current culture, so a decimal separator
				// written on one culture may not parse on another.
				s = this.GetString(section, key, dDefault.ToString());
				double res = System.Convert.ToDouble(s);
				return res;
			}
			catch (System.FormatException e)
			{
				throw new System.FormatException("\n" + section + "\n"
					+ key + "\nValue is not a double!", e);
			}
		}

		/// <summary>
		/// Holdt den Wert für eine Section + Key zurück
		/// </summary>
		/// <param name="sSection">Sektion, die durchsucht wird</param>
		/// <param name="sKey">Key, dessen Wert gesucht wird</param>
		/// <returns>Wert des keys oder leer/Fehler</returns>
		public string GetString(string sSection, string sKey)
		{
			return GetString(sSection, sKey, "");
		}

		/// <summary>
		/// Holdt den Wert für eine Section + Key zurück
		/// 27.03.15: leerer Standard berücksichtigen!
		/// </summary>
		/// <param name="sSection">Sektion, die durchsucht wird</param>
		/// <param name="sKey">Key, dessen Wert gesucht wird</param>
		/// <param name="sDefault">Defaultwert bei Fehler</param>
		/// <returns>Wert des keys oder def/Fehler</returns>
		public string GetString(string sSection, string sKey, string sDefault)
		{
			try
			{
				getinifile();
				lock (readlock)
				{
					ArrayList alSectionNames = new ArrayList();
					string sSect = sectName(sSection);   // Großsch normieren
					string sSectContext = sectNameContext(sSection);
					// The context section is searched before the base section, e.g. Context "TEST"
					// and section "Main" search "MAIN.TEST" first and then "MAIN".
					if (!sSectContext.Equals(sSect))
						alSectionNames.Add(sSectContext);
					alSectionNames.Add(sSect);
					string sKey1 = keyName(sKey);
					
					foreach (string sSectionName in alSectionNames)
					{
						if (SectionExists(sSectionName))
						{
							Section sec = GetSection(sSectionName);
							if (sec.KeyExists(sKey1))
							{
								Key k1 = sec.GetKey(sKey1);  // in eigener section
								string s = k1.StringValue;
								// The placeholder that the Key setter writes is expanded to the
								// current application path on read.
								if (s.IndexOf("$APPPATH") >= 0)
									s = s.Replace("$APPPATH", _apppath);
								return s;  // Wert
							}
						}
					}
					// A default is remembered only when the context section already exists. A
					// section created here is never added to _Sections, so its default is
					// discarded.
					Section SectContext;
					if (SectionExists(sSectContext))
						SectContext = GetSection(sSectContext);
					else
						SectContext = new Section(sSectContext, -1);  // neu anlegen
					Key kDefault = new Key(sKey1, sDefault,"",-1);
					SectContext.AddKey(kDefault);
				}
				return sDefault;		// Default, wenn nichts gefunden
			}
			catch (Exception ex)
			{
				throw new Exception($"Error reading Ini {sSection}.{sKey}: {ex.Message}");
			}
		}
        
		/// <summary>
		/// Schreibt logischen Wert
		/// </summary>
		/// <param name="sSection"></param>
		/// <param name="sKey"></param>
		/// <param name="bValue">Logischer Wert, der in Inidatei gespeichert werden soll</param>
        public void SetBool(string sSection, string sKey, bool bValue)
		{
			this.SetString(sSection, sKey,  bValue.ToString()); 
		}

		/// <summary>
		/// Schreibt Ganzzahl
		/// </summary>
		/// <param name="sSection"></param>
		/// <param name="sKey"></param>
		/// <param name="iValue">Ganzzahl, die in Inidatei gespeichert werden soll</param>
        public void SetInt(string sSection, string sKey, int	iValue)
		{
			this.SetString(sSection, sKey,  iValue.ToString()); 
		}

		/// <summary>
		/// Schreibt Fließkommazahl
		/// </summary>
		/// <param name="sSection"></param>
		/// <param name="sKey"></param>
		/// <param name="dValue">Fließkommazahl, die in Inidatei gespeichert werden soll</param>
		public void SetDouble(string sSection, string sKey, double  dValue)
		{
			this.SetString(sSection, sKey,  dValue.ToString()); 
		}

		/// <summary>
		/// Erzeugt oder modifiziert im Arrays ein Paar.
		/// Schreibt nicht in die ini-Datei.
		/// </summary>
		/// <param name="sSection">Section</param>
		/// <param name="sKey">Key in Section</param>
		/// <param name="sValue">Neuer Wert</param>
		public void SetString(string sSection, string sKey, string sValue)  // Wert gesetzt?
		{
			try
			{
				getinifile();
				lock(readlock)
				{
					// Values are written only to the context section, never to the base section,
					// and only in memory. WriteFile must be called to persist them.
					string s = sectNameContext(sSection);   // Großsch normieren
					string sKey1 = keyName(sKey);

					Section sec;
					if (SectionExists(s))
						sec = GetSection(s);
					else {
						sec = new Section(s, -1);
						_Sections.Add(sec);
					}
					// jetzt ist die sec da, wenn sie auch im File existierte!
					if (sec.KeyExists(sKey1)) {					 
						Key k = sec.GetKey(sKey1);
						k.SetValue(sValue);
					}
					else {  
						Key k1 = new Key(sKey1, sValue,"",-1);
						sec.AddKey(k1);
					}
				}
			}
			catch (Exception ex)
			{
				throw new Exception($"Error setting Ini {sSection}.{sKey} : {ex.Message}");
			}
		}

		/// <summary>
		/// Schreibt für die angegebene section den gesamten Block
		/// in die ini-Datei. Der Block wird gesucht oder neu angelegt,
		/// wenn nicht vorhanden.
		/// Die Array der ini-Zeilen wird dabei später refreshed.
		/// </summary>
		/// <param name="sSection">Sektion, die geschrieben wird.</param>
		/// <param name="neueZeilen">Array der Zeilen des neuen Blockes</param>
		public void WriteSection(string sSection, string[] neueZeilen)  // Block schreiben
		{
			try {
				getinifile();
				lock(readlock) 
				{
					// When the section is not in the file, von and bis equal the line count, so the
					// new block is appended after a blank separator line.
					int von = _Zeilen.Count;
					int bis = _Zeilen.Count;

					// The section name is not combined with Context here. The header is written in
					// the caller's case with brackets removed.
					Section s = GetSection(sSection);   // null, wenn nicht vorhanden
					if (s != null && s.ZeilenNr >= 0) {
						von = s.ZeilenNr;
						// The block ends at the section's last key in the file, or at its header when
						// it has none; keys set at run time (line -1) are not in the file. Lines after
						// that are copied, not replaced.
						bis = von;
						foreach (Key k in s.Keys)  // letzter Key
							if (k.ZeilenNr > bis) bis = k.ZeilenNr;
					}				
			  
					Encoding enc = Encoding.GetEncoding(1252);
					using (var sw = new StreamWriter(Filename, false, enc, 1024))
					{
						for (int i=0; i<=_Zeilen.Count; i++) {
							if (i < von || i > bis) {        // keine section, kopieren
								if (i < _Zeilen.Count)
									sw.WriteLine(_Zeilen[i]);
							}
							else if (i == von) {            // gesuchte section, neu
								if (i >= _Zeilen.Count)
									sw.WriteLine();          // Trennzeile
								sw.WriteLine(string.Format("[{0}]",RemoveKlammern(sSection)));
								for (int j=0; j<neueZeilen.Length; j++)
									sw.WriteLine(neueZeilen[j]);
								// Jumping to bis skips the old block. Lines from the old header to
								// the last key are replaced by neueZeilen.
								i = bis;                   // das restliche den Sp. ueberlassen
							}
						}
						sw.Close();
					}
				}
				// The file on disk changed, so the cached lines and sections are dropped and
				// reloaded on the next access.
				this.Refresh();
			}
			catch (Exception ex)
			{
				throw new Exception($"Error in Ini.WriteSection({sSection}):{ex.Message}");
			}
		}

		/// <summary>
		/// Setzt Context-Zusatz für Lesen und Schreiben der nachfolgenden Daten
		/// </summary>
		public string Context
		{
			get { return _Context; }
			set { _Context = value; }
		}

		/// <summary>
		/// Setzt Filenamen zum Lesen und Schreiben der nachfolgenden Daten
		/// </summary>
		public string Filename
		{
			get { return _Filename; }
			set 
			{ 
				_Filename = value;
				Refresh();
			}
		}

		/// <summary>
		/// Schreibt alle Sections mit Inhalt und Kommentaren in die Datei.
		/// </summary>
		public void WriteFile()
		{  
			try 
			{
				// Nothing is written while no section is known; an empty file gets the sections set.
				if (_Sections.Count < 1) return;

				Encoding enc = Encoding.GetEncoding(1252);
				using (var sw = new StreamWriter(Filename, false, enc, 1024))
				{
					int i = 0;
					foreach (Section sec in _Sections)
					{
						// Original lines up to the section header are copied, and the header line
						// itself is skipped because it is regenerated below. New sections (line
						// -1) follow the previous section after a blank line.
						if (sec.ZeilenNr >= 0) {
							for(;i<sec.ZeilenNr;i++){
								sw.WriteLine(_Zeilen[i]);
							}
							i++;
						}
						else
							sw.WriteLine("");

						string s = "[" + sec.Name + "]";
						sw.WriteLine(s);
						foreach (Key k in sec.Keys){
							// Lines between keys, such as comments, are copied verbatim. Each
							// key's own line is skipped and regenerated, so new keys land after
							// the section's last loaded key.
							if (k.ZeilenNr >= 0) {
								for(;i<k.ZeilenNr;i++){
									sw.WriteLine(_Zeilen[i]);
								}
								i++;
							}
							string s1 = k.Name + "=" +  k.ToString();
							if (!k.Kommentar.Equals(""))
								s1 = s1 + "\t\t//" + k.Kommentar;
							sw.WriteLine(s1);
						}
					}
					// Lines after the last loaded key of the last section are copied unchanged.
					while (i < _Zeilen.Count) {
						sw.WriteLine(_Zeilen[i]);
						i++;
					}
					sw.Close();
				}
			}
			catch (Exception e)
			{
				// Any failure while writing is reported as a FileNotFoundException.
				throw new FileNotFoundException("Ini file not found! ", Filename, e);
			}
		}

		/// <summary>
		/// Liest die vorhandenen Sections (Gruppen) mit zugeörigen
		/// Key-Value-Paaren in eine Liste in jeder Section.
		/// </summary>
		private void ReadFile()
		{
			try
			{
				Encoding enc = Encoding.GetEncoding(1252);
				using (var sr = new StreamReader(_Filename, enc))
				{
					string zeile="";
					string section="";
					string key="";
					string kommentar="";
					string wert="";
					Section actSec = null;

					while((zeile = sr.ReadLine()) != null)
					{
						// Every raw line is kept so that WriteFile and WriteSection can reproduce
						// comments and layout. The index stored in a Section or Key is Count-1.
						_Zeilen.Add(zeile);
						if (isSection(zeile, ref section)) {
							actSec = new Section(section,_Zeilen.Count-1);
							_Sections.Add(actSec);
						}
						else if (isKey(zeile, ref key,  ref  wert, ref kommentar) && actSec != null) {
							Key k = new Key(key,wert,kommentar,_Zeilen.Count-1);
							actSec.AddKey(k);
						}
					}
					sr.Close();
				}
			}
			catch(FileNotFoundException e)
			{
				throw new FileNotFoundException("Ini file not found! ", Filename, e);
			}
		}

	} // end class INI
}
