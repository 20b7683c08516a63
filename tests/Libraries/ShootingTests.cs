/*
 * Unit tests for the shooting library. A competition ranks results by total and then by
 * tie-breakers, filters by age category and finds shooters by their text. A result groups its
 * shots into series and refuses shots past its limit. A shooter parses and prints an
 * "name,gender,birth year" line, and an age category maps an age to a code and a rank. Every
 * shooter is built against the fixed year 2024, so each age is that year minus the birth year.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Shooting;
using Xunit;

namespace CommanderKS.Tests.Libraries
{
    public class ShootingTests
    {
        /// <summary>
        /// Reference year for every shooter, and the year of each competition date. The boundary
        /// test subtracts ages from it to get birth years.
        /// </summary>
        private const int Year = 2024;

        private static Shooter Make(string ini) => new Shooter(ini, Year);

        /// <summary>
        /// Adds each value as a shot with the second flag false and the third true. The result test
        /// counts inner tens through the second flag, so these shots never count as inner tens.
        /// </summary>
        private static void Shoot(Competition c, Shooter s, params float[] values)
        {
            foreach (float v in values) c.AddShot(s, new Shot(v, false, true));
        }

        [Fact]
        public void Competition_RanksShootersByTotal()
        {
            // The competition date lies in the same year as the shooters' reference year.
            Competition c = new Competition(new DateTime(Year, 5, 1), 2, 2);
            Shooter a = Make("Alpha,m,1980"), b = Make("Beta,f,1990");
            // Only Alpha is added explicitly. AddShot must create Beta's result on Beta's first
            // shot, and the third test's count of three results relies on that.
            Assert.Equal(0, c.AddShooter(a));
            Shoot(c, a, 8, 8, 8, 8);
            Shoot(c, b, 10, 10, 9, 9);

            // Beta has 10+10+9+9 = 38 and Alpha has 8×4 = 32, so the higher total ranks first.
            Assert.Equal(new[] { "Beta", "Alpha" }, c.RankingList().Select(r => r.Shooter.Name));
            Assert.Equal(38f, c.RankingList()[0].Total);
        }

        [Fact]
        public void Competition_TieBreaksOnInnerTensThenLastSeriesThenCategory()
        {
            Competition c = new Competition(new DateTime(Year, 5, 1), 2, 2);
            // Inner, Last and First all reach 34 points and differ only in how they got there.
            Shooter inner = Make("Inner,m,1980"), last = Make("Last,m,1980"), first = Make("First,m,1980");
            Shooter youngTie = Make("Young,m,2012"), eliteTie = Make("Elite,m,1990");
            // The only shot flagged as an inner ten, so Inner wins the 34-point tie on inner tens
            // alone.
            c.AddShot(inner, new Shot(10, true, true));
            Shoot(c, inner, 8, 8, 8);
            // Last's final series is 10+8 = 18 and First's is 8+8 = 16, so with equal inner tens
            // the last series decides.
            Shoot(c, last, 8, 8, 10, 8);
            Shoot(c, first, 10, 8, 8, 8);
            // Both have 20 points, no inner tens and equal series. Young (age 12, category U, rank
            // 1) goes above Elite (age 34, category E, rank 7), so the lower category rank wins.
            Shoot(c, eliteTie, 5, 5, 5, 5);
            Shoot(c, youngTie, 5, 5, 5, 5);

            Assert.Equal(new[] { "Inner", "Last", "First", "Young", "Elite" },
                c.RankingList().Select(r => r.Shooter.Name));
        }

        [Fact]
        public void Competition_RankingListFiltersCategoriesAndFindsShootersByText()
        {
            // Each shooter fires two shots.
            Competition c = new Competition(new DateTime(Year, 5, 1), 1, 2);
            Shooter elite = Make("Elite,m,1990"), pupil = Make("Pupil,f,2014"), veteran = Make("Veteran,m,1960");
            Shoot(c, elite, 9, 9);
            Shoot(c, pupil, 10, 10);
            Shoot(c, veteran, 10, 9);

            // Pupil (born 2014, category U) has the top total of 20 but is left out by the filter.
            // Veteran's 19 then beats Elite's 18.
            List<Result> filtered = c.RankingList(new List<AltersKategorien> { AltersKategorien.E, AltersKategorien.V });
            Assert.Equal(new[] { "Veteran", "Elite" }, filtered.Select(r => r.Shooter.Name));
            // Results still holds all three shooters; the filter only affects the returned list.
            Assert.Equal(3, c.Results.Count);
            // The same name, category and year count as the same shooter.
            Assert.Equal(c.ResultIndex(elite), c.ResultIndex(Make("Elite,m,1990")));
            // A name with no result gives -1.
            Assert.Equal(-1, c.ResultIndex(Make("Other,m,1990")));
        }

        [Fact]
        public void Result_SeriesTotalsLastSerieAndShotLimit()
        {
            // Six shots in all, three per series.
            Result r = new Result(Make("A,m,1980"), 6, 3);
            // With no shots the last series total is 0.
            Assert.Equal(0f, r.LastSerieTotal());
            // Only the shot of value 5 is flagged, which gives the one inner ten checked below.
            foreach (float v in new float[] { 1, 2, 3, 4, 5 }) r.AddShot(new Shot(v, v == 5, true));

            // The totals include the unfinished second series: 1+2+3 = 6 and 4+5 = 9.
            Assert.Equal(new float[] { 6, 9 }, r.SerieTotals);
            Assert.Equal(9f, r.LastSerieTotal());
            Assert.Equal(6f, r.SerieTotal(0));
            Assert.Equal(1, r.InnerTens);
            // SerieTotal rejects series 1 while it holds only two of its three shots, even though
            // SerieTotals already lists 9 for it.
            Assert.ThrowsAny<ArgumentException>(() => r.SerieTotal(1));

            r.AddShot(new Shot(6, true));
            // The sixth shot completes series 1: 4+5+6 = 15.
            Assert.Equal(15f, r.SerieTotal(1));
            // A seventh shot throws a plain Exception whose message names the limit of 6, and the
            // shot count stays at 6.
            Exception full = Assert.Throws<Exception>(() => r.AddShot(new Shot(1, true)));
            Assert.Contains("6", full.Message);
            Assert.Equal(6, r.ShotCount);
        }

        [Fact]
        public void Shooter_IniStringRoundTripsAndComparesByText()
        {
            // Spaces around each field are trimmed and the gender letter is matched regardless of
            // case.
            Shooter s = Make(" Muster Hans , M , 1985 ");
            Assert.Equal("Muster Hans", s.Name);
            Assert.Equal(Genders.male, s.Gender);
            Assert.Equal("Muster Hans,m,1985", s.IniString());
            // The display form is name, category and two-digit birth year. Born 1985 gives age 39
            // in 2024, which is category E.
            Assert.Equal("Muster Hans, E'85", s.ToString());
            // The letter "x" gives female, not an error.
            Assert.Equal(Genders.female, Make("Anna,x,1985").Gender);

            // A shooter rebuilt from its own ini line compares equal. Other shooters order
            // alphabetically by text.
            Assert.Equal(0, s.CompareTo(Make(s.IniString())));
            Assert.True(s.CompareTo(Make("Zorro,m,1985")) < 0);
            // A line with only two fields yields an empty name instead of an exception.
            Assert.Equal("", Make("only,two").Name);
            Assert.ThrowsAny<FormatException>(() => Make("A,m,abc"));
        }

        [Theory]
        [InlineData(14, AltersKategorien.U, 1)]
        [InlineData(15, AltersKategorien.JJ, 2)]
        [InlineData(16, AltersKategorien.JJ, 2)]
        [InlineData(17, AltersKategorien.J, 3)]
        [InlineData(20, AltersKategorien.J, 3)]
        [InlineData(21, AltersKategorien.E, 7)]
        [InlineData(44, AltersKategorien.E, 7)]
        [InlineData(45, AltersKategorien.S, 6)]
        [InlineData(59, AltersKategorien.S, 6)]
        [InlineData(60, AltersKategorien.V, 5)]
        [InlineData(69, AltersKategorien.V, 5)]
        [InlineData(70, AltersKategorien.SV, 4)]
        public void AltersKategorie_Boundaries(int alter, AltersKategorien kat, int rang)
        {
            // The birth year Year - alter makes the age exactly alter. The cases pin the edges: U
            // up to 14, JJ 15–16, J 17–20, E 21–44, S 45–59, V 60–69, SV from 70.
            AltersKategorie k = new AltersKategorie(Year - alter, Year);
            Assert.Equal(kat, k.Kat);
            Assert.Equal(rang, k.Rang);
        }
    }
}
