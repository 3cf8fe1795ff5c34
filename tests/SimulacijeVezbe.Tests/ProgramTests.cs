/*
 * Runs the simulation program end to end through its console menu, checking the printed text and
 * the CSV it writes, and also unit-tests Vector2D and the comet's collision handling directly.
 * Pokreni starts the entry point on its own thread with redirected console and a fresh temporary
 * working directory, so each run writes its own nebeska-tela.csv. The string overload scripts the
 * menu as scale 0, the given commands, a number of steps, then exit. Redovi and PolozajiKomete
 * turn that CSV into rows, read by column: 0 time, 1-2 sun, 3-4 earth, 5-6 moon, 7-8 comet.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using DEVSsharp;
using SimulacijeVezbe;
using Xunit;

//sat simulacije je staticki, pa testovi ne rade paralelno
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SimulacijeVezbe.Tests
{
    public class ProgramTests
    {
        //pokrece Program.Main sa datim ulazom u privremenom folderu; vraca ispis i redove CSV-a
        static (string ispis, List<string[]> redovi) Pokreni(TextReader ulaz, Action<Func<string>> tok = null)
        {
            string stari = Directory.GetCurrentDirectory();
            // The working directory is process-wide, so it is restored in finally; the CSV lands
            // in a new temp folder each run and no run sees an older file.
            Directory.SetCurrentDirectory(Directory.CreateTempSubdirectory().FullName);
            // Setting the default as well covers threads started later, such as the program's and
            // the run thread, so numbers use '.', which Broj and the ',' split rely on.
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            StringBuilder ispis = new StringBuilder();
            Console.SetIn(ulaz);
            Console.SetOut(TextWriter.Synchronized(new StringWriter(ispis)));
            try
            {
                // Main runs on its own thread so tok can feed input and watch output meanwhile;
                // the 60 s join fails the test if the program never exits.
                Thread nit = new Thread(() => typeof(Program).Assembly.EntryPoint.Invoke(null, new object[] { new string[0] }));
                nit.Start();
                // tok gets a function that snapshots the output so far, taken under a lock on
                // Console.Out.
                tok?.Invoke(() => { lock (Console.Out) return ispis.ToString(); });
                Assert.True(nit.Join(TimeSpan.FromSeconds(60)));
                return (ispis.ToString(), Redovi());
            }
            finally
            {
                Directory.SetCurrentDirectory(stari);
            }
        }

        //samo zavrseni redovi; dok run pise, poslednji red moze biti upisan do pola
        static List<string[]> Redovi()
        {
            // FileShare.ReadWrite lets the file be read while the program still holds it open for
            // writing.
            using (StreamReader r = new StreamReader(new FileStream("nebeska-tela.csv", FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                return r.ReadToEnd().Split('\n').SkipLast(1).Select(l => l.Split(',')).ToList();
        }

        static (string ispis, List<string[]> redovi) Pokreni(string komande, int koraka)
        {
            // For example Pokreni("", 2) sends "scale\n0\nstep\nstep\ne\n"; scale 0 makes each
            // step fire without sleeping.
            return Pokreni(new StringReader("scale\n0\n" + komande + string.Concat(Enumerable.Repeat("step\n", koraka)) + "e\n"));
        }

        static double Broj(string[] red, int i)
        {
            return double.Parse(red[i], CultureInfo.InvariantCulture);
        }

        //polozaji komete redom, bez ponavljanja, sa vremenom prvog reda
        static List<string[]> PolozajiKomete(List<string[]> redovi)
        {
            List<string[]> ret = new List<string[]>();
            foreach (string[] r in redovi.Skip(1))
                if (ret.Count == 0 ? r[7] != "0" || r[8] != "0" : r[7] != ret[^1][7] || r[8] != ret[^1][8])
                    ret.Add(r);
            return ret;
        }

        [Fact]
        public void Start_PrikazujeMeniIPraviCsvSaZaglavljem()
        {
            var (ispis, redovi) = Pokreni(new StringReader("e\n"));

            Assert.StartsWith("scale, run, step, [p]ause, [i]nject, [e]xit >", ispis);
            Assert.Equal("Time [s]| X Sunca| Y Sunca| X Zemlje| Y Zemlje| X meseca| Y meseca| X Komete| Y Komete", string.Join("|", redovi.Single()));
        }

        [Fact]
        public void Planete_SunceStojiZemljaKruziOkoSuncaAMesecPratiZemlju()
        {
            // Initial row: sun at the origin, earth at (30,0), moon at (35,0), comet unset at
            // (0,0).
            var (_, redovi) = Pokreni("", 1500);

            Assert.Equal("0,0,0,30,0,35,0,0,0", string.Join(",", redovi[1]));
            string[] pre = redovi[1];
            foreach (string[] r in redovi.Skip(1))
            {
                Assert.Equal(("0", "0"), (r[1], r[2]));
                Assert.Equal(30, Math.Sqrt(Broj(r, 3) * Broj(r, 3) + Broj(r, 4) * Broj(r, 4)), 6);
                double mesec = Math.Sqrt(Math.Pow(Broj(r, 5) - Broj(r, 3), 2) + Math.Pow(Broj(r, 6) - Broj(r, 4), 2));
                Assert.InRange(mesec, 1, 6);
                //u redu gde se mesec pomerio on je tacno 5 od zemlje koju prati
                if ((r[5], r[6]) != (pre[5], pre[6]))
                    Assert.Equal(5, mesec, 6);
                pre = r;
            }
            //za pola periode (5 s) zemlja stize na suprotnu stranu
            string[] pola = redovi.Skip(1).First(r => Broj(r, 0) >= 5);
            // A half turn of radius 30 puts earth's X near -30.
            Assert.InRange(Broj(pola, 3), -30, -29.9);
        }

        [Fact]
        public void Kometa_IdePravoPoJedanKorakEpsDokStizuPolozajiPlaneta()
        {
            var (_, redovi) = Pokreni("i\nk\n40 40 -3 -4\n", 400);

            List<string[]> polozaji = PolozajiKomete(redovi);
            Assert.True(polozaji.Count >= 5);
            // One step of 0.2 s from (40,40) with velocity (-3,-4): 40 - 0.6 = 39.4 and 40 - 0.8 =
            // 39.2.
            Assert.Equal((39.4, 39.2), (Broj(polozaji[0], 7), Broj(polozaji[0], 8)));
            for (int i = 1; i < polozaji.Count; i++)
            {
                Assert.Equal(-0.6, Broj(polozaji[i], 7) - Broj(polozaji[i - 1], 7), 9);
                Assert.Equal(-0.8, Broj(polozaji[i], 8) - Broj(polozaji[i - 1], 8), 9);
                // So the comet moves once per 0.2 s of simulated time, by velocity times 0.2.
                Assert.Equal(0.2, Broj(polozaji[i], 0) - Broj(polozaji[i - 1], 0), 9);
            }
        }

        [Fact]
        public void Sudar_JedanRedSaPorukomPaKometaStojiU00()
        {
            var (_, redovi) = Pokreni("i\nk\n45 0 -10 0\n", 1000);

            // Only the collision row carries a tenth column with the message.
            int i = redovi.FindIndex(r => r.Length == 10);
            Assert.Equal("Doslo je do sudara sa suncem", redovi[i][9]);
            // Moving -2 per 0.2 s step from 45, the last position before the collision is 45 -
            // 17·2 = 11.
            Assert.Equal("11", redovi[i - 1][7]);
            Assert.All(redovi.Skip(i), r => Assert.Equal(("0", "0"), (r[7], r[8])));
            Assert.All(redovi.Skip(i + 1), r => Assert.Equal(9, r.Length));
            // The clock keeps advancing after the collision.
            Assert.True(Broj(redovi[^1], 0) > Broj(redovi[i], 0));
        }

        [Fact]
        public void PogresanUnos_NistaNeUbacujeISimulacijaIdeDalje()
        {
            // The empty line and "x" are read as injection input, not as menu commands, so no
            // "Unknown" appears and the comet is never placed.
            var (ispis, redovi) = Pokreni("i\n\ni\nx\n", 100);

            Assert.All(redovi.Skip(1), r => Assert.Equal(("0", "0"), (r[7], r[8])));
            Assert.True(Broj(redovi[^1], 0) > 0);
            Assert.DoesNotContain("Unknown", ispis);
        }

        class UlazPoRedovima : TextReader
        {
            public BlockingCollection<string> redovi = new BlockingCollection<string>();

            /// <summary>
            /// Blocks until the test adds a line; after CompleteAdding and once empty it returns
            /// null, which the menu treats as exit.
            /// </summary>
            public override string ReadLine()
            {
                string s;
                return redovi.TryTake(out s, Timeout.Infinite) ? s : null;
            }
        }

        [Fact]
        public void Meni_RunIdeUPozadiniDokMeniUbacujeIPauzira()
        {
            UlazPoRedovima ulaz = new UlazPoRedovima();
            int posle = 0;
            var (ispis, redovi) = Pokreni(ulaz, izlaz =>
            {
                void Cekaj(Func<bool> uslov)
                {
                    // Polls every 10 ms for up to about 30 s, then asserts so a timeout fails with
                    // the condition still false.
                    for (int i = 0; i < 3000 && !uslov(); i++)
                        Thread.Sleep(10);
                    Assert.True(uslov());
                }
                foreach (string s in new[] { "scale", "0", "step", "run" })
                    ulaz.redovi.Add(s);
                //sa skalom 0 run brzo prelazi 50 s simulacije
                Cekaj(() =>
                {
                    if (!File.Exists("nebeska-tela.csv"))
                        return false;
                    List<string[]> r = Redovi();
                    // With scale 0 the run thread keeps writing rows, so reaching past 50 s shows
                    // run works in the background.
                    return r.Count > 3 && Broj(r[^2], 0) > 50;
                });
                // Injecting while run is active checks that the menu can deliver input between
                // events.
                foreach (string s in new[] { "i", "k", "40 40 -3 -4" })
                    ulaz.redovi.Add(s);
                Cekaj(() => PolozajiKomete(Redovi()).Count > 0);
                ulaz.redovi.Add("p");
                Cekaj(() => izlaz().Contains("Paused at time"));
                posle = Redovi().Count;
                ulaz.redovi.Add("nesto");
                // "nesto" must reach the menu as an unknown command, and ending the input then
                // makes ReadLine return null so Main returns.
                ulaz.redovi.CompleteAdding();
            });

            // The single step before run printed time 0.
            Assert.Contains("Time 0\n", ispis);
            Assert.Contains("Unknown command: nesto", ispis);
            //posle pauze nema novih redova
            Assert.Equal(posle, redovi.Count);
        }

        [Fact]
        public void Vector2D_RotacijaIOperatori()
        {
            Vector2D v = new Vector2D(1, 0);
            v.Rotate(Math.PI / 2);
            Assert.Equal((0, 1), (Math.Round(v.X, 12), Math.Round(v.Y, 12)));

            Vector2D a = new Vector2D(2, 3);
            Vector2D b = new Vector2D(1, 1);
            Assert.True(a + b == new Vector2D(3, 4));
            Assert.True(a - b == new Vector2D(1, 2));
            Assert.True(a * 2 == new Vector2D(4, 6));
            // Operators return new vectors; a is left unchanged.
            Assert.Equal((2, 3), (a.X, a.Y));
            Assert.Equal(5, new Vector2D(3, 4).Intensity());
            // Equality tolerates a difference of 1e-7 but not 1e-5.
            Assert.True(a == new Vector2D(2.0000001, 3));
            Assert.False(a != new Vector2D(2.0000001, 3));
            Assert.True(a != new Vector2D(2.00001, 3));
        }

        //kometa u (100,0) sa brzinom (-50,0) posle 1 s stize u (50,0), gde proverava sudare
        static string SudarKomete(Vector2D mesec, Vector2D sunce, Vector2D zemlja, out Kometa k)
        {
            k = new Kometa("kometa", TimeUnit.SECONDS, 1, 10, 0.3, 1);
            Devs.TimeCurrent = 0;
            // Initial input is a list of position then velocity.
            k.delta_x(new PortValue(k.input_init, new List<Vector2D> { new Vector2D(100, 0), new Vector2D(-50, 0) }));
            // Planet positions return false, so they do not reschedule the comet.
            Assert.False(k.delta_x(new PortValue(k.input_mesec, mesec)));
            Assert.False(k.delta_x(new PortValue(k.input_sunce, sunce)));
            Assert.False(k.delta_x(new PortValue(k.input_zemlja, zemlja)));
            Devs.TimeCurrent = 1;
            PortValue y = new PortValue(null, null);
            k.delta_y(ref y);
            k.delta_y(ref y);
            Assert.True((Vector2D)y.value == new Vector2D(50, 0));
            // A tau of 0 means a collision output is pending; otherwise no collision was found.
            if (k.tau() != 0)
                return null;
            k.delta_y(ref y);
            Assert.Same(k.output_sudar, y.port);
            return (string)y.value;
        }

        [Fact]
        public void Sudar_RedosledMesecSunceZemljaIKometaPosleStoji()
        {
            Vector2D daleko = new Vector2D(0, -100);
            Kometa k;
            // With all three bodies at (50,0) the moon is reported, so the moon is checked before
            // sun and earth.
            Assert.Equal("Doslo je do sudara sa mesecom", SudarKomete(new Vector2D(50, 0), new Vector2D(50, 0), new Vector2D(50, 0), out k));
            // After a collision tau is double.MaxValue and further positions do not reschedule it.
            Assert.Equal(double.MaxValue, k.tau());
            Assert.False(k.delta_x(new PortValue(k.input_zemlja, new Vector2D(50, 0))));
            // The sun 5 away from (50,0) still counts as a collision.
            Assert.Equal("Doslo je do sudara sa suncem", SudarKomete(daleko, new Vector2D(55, 0), new Vector2D(50, 0), out k));
            //sudar je i na samom poluprecniku
            Assert.Equal("Doslo je do sudara sa zemljom", SudarKomete(daleko, daleko, new Vector2D(51, 0), out k));
            // Earth 2 away is no collision, while 1 away is.
            Assert.Null(SudarKomete(daleko, daleko, new Vector2D(52, 0), out k));
        }
    }
}
