using System.Windows.Forms;

namespace Shooting
{
}//namespace
