/*
 * Event signatures for the controller link: most carry the current mode and menu, shots carry
 * target number, time and a late flag, and messages and errors carry text.
 */
namespace Klappscheibe
{
    public delegate void EvtModeChanged(object sender, ksMode mode, ksMenu menu);
    public delegate void EvtStarting(object sender, ksMode mode, ksMenu menu);
    public delegate void EvtStart(object sender, ksMode mode, ksMenu menu);
    public delegate void EvtShot(object sender, int scheibe, double zeit, bool spät);
    public delegate void EvtEnd(object sender, ksMode mode, ksMenu menu);
    public delegate void EvtReset(object sender, ksMode mode, ksMenu menu);//wird ausgelöst, wenn eine reset-Befehl an die ksAPI gesendet wird
    public delegate void EvtMessage(object sender, string msg);
    public delegate void EvtError(object sender, string msg);
    public delegate void EvtMenuChanged(object sender, ksMode mode, ksMenu menu);
}//
