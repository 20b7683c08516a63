using System;
using System.IO;
using System.Media;
using System.Threading;
using System.Windows.Forms;

namespace Klappscheibe
{
    /// <summary>
    /// Plays the command Sounds/&lt;name&gt;&lt;nr&gt;.wav beside the program once per series, when the
    /// series clock reaches ATTENTION (60 s). Reset arms it again for the next series.
    /// </summary>
    public class CommandSound
    {
        private const double AttentionSeconds = 60;

        private int _nr;
        private bool _played = false;

        public CommandSound(int nr)
        {
            _nr = nr;
        }

        public void Reset()
        {
            _played = false;
        }

        public void CheckStart(string name, double seconds)
        {
            if (_played || seconds < AttentionSeconds) return;
            _played = true;

            string file = Path.Combine(Application.StartupPath, "Sounds", string.Format("{0}{1}.wav", name, _nr));
            // A missing file or sound device must not stop the match.
            Thread player = new Thread(() =>
            {
                try
                {
                    using (SoundPlayer sp = new SoundPlayer(file))
                        sp.PlaySync();
                }
                catch { }
            });
            player.IsBackground = true;
            player.Start();
        }
    }
}
