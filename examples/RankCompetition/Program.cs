// Example: ranks a competition with Shooting.Competition.
// Usage: RankCompetition <file> [category ...]   (categories: U JJ J E S V SV)
// The file's first line is "<series>x<shots per series>"; then a line a shooter:
// "name,m|f,year: shot values", an inner ten marked with '*'. Lines starting with '#' are comments.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Shooting;

namespace RankCompetition
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("Usage: RankCompetition <file> [category ...]");
                return 2;
            }
            foreach (string line in Rank(File.ReadAllLines(args[0]), args.Skip(1).ToList(), DateTime.Now))
                Console.WriteLine(line);
            return 0;
        }

        public static List<string> Rank(string[] lines, List<string> categories, DateTime datum)
        {
            List<string> data = lines.Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#")).ToList();
            string[] format = data[0].Split('x');
            Competition competition = new Competition(datum, int.Parse(format[0]), int.Parse(format[1]));

            foreach (string entry in data.Skip(1))
            {
                int colon = entry.IndexOf(':');
                Shooter shooter = new Shooter(entry.Substring(0, colon), datum.Year);
                competition.AddShooter(shooter);
                foreach (string value in entry.Substring(colon + 1).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    bool innerTen = value.EndsWith("*");
                    competition.AddShot(shooter, new Shot(float.Parse(value.TrimEnd('*'), CultureInfo.InvariantCulture), innerTen, true));
                }
            }

            List<Result> ranking = categories.Count == 0
                ? competition.RankingList()
                : competition.RankingList(categories.Select(c => (AltersKategorien)Enum.Parse(typeof(AltersKategorien), c, true)).ToList());

            List<string> output = new List<string>();
            for (int i = 0; i < ranking.Count; i++)
            {
                Result r = ranking[i];
                output.Add(string.Format(CultureInfo.InvariantCulture, "{0,2}. {1,-28} {2,-16} {3,6:0} ({4} inner tens; series {5})",
                    i + 1, r.Shooter, r.Shooter.AltersKat.Bezeichnung, r.Total, r.InnerTens,
                    string.Join(" ", r.SerieTotals.Select(t => t.ToString("0", CultureInfo.InvariantCulture)))));
            }
            return output;
        }
    }
}
