namespace Klappscheibe
{
    /// <summary>
    /// Values are fixed integers, so persisted or transmitted modes keep meaning only while these
    /// numbers stay unchanged.
    /// </summary>
    public enum ksMode
    {
        STANDBY = 0,
        BOOTSEQ = 1,    //Aktorweg Hin initialisieren (Hebezeug starten)
        TEST    = 2,    //Programm dient nur zum Test der Elektronik und BUS-Anbindung
        MENU    = 3,    //im Hauptmenü wird Scheibenwert-Typ (oder eine Duell-Variante) ausgewählt (Master-Comander/ks_mode_menu.cs)
        STARTING= 4,    //bereit zum Schiessen (Kommando vom ACTOR), es sind alle Scheiben oben (die _mode_start ksScheibe hat gestartet falls der Plc-Stream läuft.
        SHOOTING= 5,    //Eine Scheibe wurde getroffen (ks_mode_shoot.cs)
        DUELL   = 6,
    };
    /// <summary>
    /// Numbering starts at 1, so default(ksMenu) is zero and matches no named menu.
    /// </summary>
    public enum ksMenu
    {
        m10s = 1,       //Junioren einzelscheibe
        m8s = 2,        //Schüler-Kandidaten
        m6s = 3,        //Nachwuchs
        m4s = 4,        //Profis
        m30s= 5,        //lange Scheibenzeit
        /// <summary>
        /// Duel variant; pairs with ksMode.DUELL but the two enums are independent values.
        /// </summary>
        mDuell = 6,     //die v-Scheiben simulieren ein Duell
        mUnbegrenzt = 7 //alle neun Scheiben gleichzeitig
    }
}//namespace
