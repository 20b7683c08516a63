using System.Net.Sockets;
using System.Windows.Forms;
using Klappscheibe;

namespace CommanderKS
{
    /// <summary>
    /// Takes no arguments, so handlers must fetch the new shooter themselves.
    /// </summary>
    public delegate void EvtChangeShooter();


}//namespace
