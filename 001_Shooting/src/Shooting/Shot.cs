/*
 * Stores a single shot's value, flags and optional timing and position data. Each constructor
 * fills a subset of the fields and leaves the rest at their defaults of zero or false.
 */
namespace Shooting
{
    public class Shot
    {
        private float _value;
        private float _time;
        private bool _innerten;
        private bool _valid;
        private int _winkel;
        private int _teiler;

        public float Value { get { return _value; } }
        public bool InnerTen { get { return _innerten; } }
        public float Time { get { return _time; } }
        public bool Valid { get { return _valid; } }
        /// <summary>
        /// The angle is kept as an int and returned widened to float.
        /// </summary>
        public float Winkel { get { return _winkel; } }

        // Konstruktoren

        public Shot()
        {}

        /// <summary>
        /// Leaves InnerTen false, so such shots never add to the inner-ten count.
        /// </summary>
        public Shot(float value, bool valid)
        {
            _value = value;
            _valid = valid;
        }

        public Shot(float value, bool innerten, bool valid)
        {
            _value = value;
            _innerten = innerten;
			_valid = valid;
        }

        public Shot(float value, float time, bool valid)
        {
            _value = value;
            _time = time;
			_valid = valid;
        }

        /// <summary>
        /// The only constructor that sets every field.
        /// </summary>
        public Shot(float value, int winkel, int teiler, float time, bool innerten, bool valid)
        {
            _value = value;
            _winkel = winkel;
            _teiler = teiler;
            _time = time;
            _innerten = innerten;
            _valid = valid;
        }

    }
}
