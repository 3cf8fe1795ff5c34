// Zamena za biblioteku DEVS# (DEVSsharp): simulator u skaliranom realnom vremenu sa konzolnim
// menijem, samo sa komandama koje SimulacijeVezbe koristi.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Threading;

namespace DEVSsharp
{
    public class SRTEngine
    {
        public delegate PortValue Callback(Devs model);

        private Devs model;
        private double endingTime;
        private Callback callBack;
        //atomski modeli redom kojim su dodati
        private List<Atomic> atomi = new List<Atomic>();

        //jedna brava cuva model izmedju menija i niti za run
        private object brava = new object();
        private Thread nit;
        private bool radi;
        //1 = realno vreme, 10 = deset puta brze, 0 = sto je brze moguce
        private double skala = 1;
        private Stopwatch sat = Stopwatch.StartNew();
        private double sidroSim;
        private double sidroSat;

        public SRTEngine(Devs model, double endingTime, Callback callBack)
        {
            this.model = model;
            this.endingTime = endingTime;
            this.callBack = callBack;
            Skupi(model);
        }

        public void RunConsoleMenu()
        {
            lock (brava)
            {
                Devs.TimeCurrent = 0;
                foreach (Atomic a in atomi)
                    a.init();
                foreach (Atomic a in atomi)
                    Rasporedi(a);
            }

            while (true)
            {
                Console.Write("scale, run, step, [p]ause, [i]nject, [e]xit > ");
                string komanda = Console.ReadLine();
                switch (komanda == null ? "e" : komanda.Trim())
                {
                    case "scale":
                        double s;
                        Console.Write("time scale (1 = real time, 0 = as fast as possible): ");
                        if (double.TryParse(Console.ReadLine(), NumberStyles.Float, CultureInfo.InvariantCulture, out s) && s >= 0)
                        {
                            lock (brava)
                            {
                                Usidri();
                                skala = s;
                                Monitor.PulseAll(brava);
                            }
                        }
                        else
                            Console.WriteLine("Not a time scale");
                        break;
                    case "run":
                        if (radi)
                        {
                            Console.WriteLine("Already running");
                            break;
                        }
                        Zaustavi();
                        radi = true;
                        nit = new Thread(Pokreni);
                        nit.IsBackground = true;
                        nit.Start();
                        break;
                    case "step":
                        Korak();
                        break;
                    case "p":
                    case "pause":
                        Zaustavi();
                        Console.WriteLine("Paused at time " + Devs.TimeCurrent);
                        break;
                    case "i":
                    case "inject":
                        PortValue x = callBack(model);
                        lock (brava)
                        {
                            //vrednost bez porta ne dira nijedan model
                            if (x.port != null)
                                Dostavi(x.port, x.value);
                            Monitor.PulseAll(brava);
                        }
                        break;
                    case "e":
                    case "exit":
                        Zaustavi();
                        return;
                    default:
                        Console.WriteLine("Unknown command: " + komanda);
                        break;
                }
            }
        }

        private void Skupi(Devs m)
        {
            if (m is Atomic)
                atomi.Add((Atomic)m);
            else
                foreach (Devs d in ((Coupled)m).modeli)
                    Skupi(d);
        }

        private void Rasporedi(Atomic a)
        {
            a.tL = Devs.TimeCurrent;
            a.tN = Devs.TimeCurrent + a.tau();
        }

        //model sa najmanjim vremenom sledeceg dogadjaja; kod jednakih prvi dodat
        private Atomic Sledeci()
        {
            Atomic s = atomi[0];
            foreach (Atomic a in atomi)
                if (a.tN < s.tN)
                    s = a;
            return s;
        }

        //sledeci model, ili null uz poruku ako mu je dogadjaj posle kraja simulacije
        private Atomic SledeciPreKraja()
        {
            Atomic a = Sledeci();
            if (a.tN <= endingTime)
                return a;
            Console.WriteLine("Ending time " + endingTime + " reached");
            return null;
        }

        //unutrasnji dogadjaj
        private void Okini(Atomic a)
        {
            Devs.TimeCurrent = a.tN;
            PortValue y = new PortValue(null, null);
            a.delta_y(ref y);
            Rasporedi(a);
            if (y.port != null)
                Razvedi(y.port, y.value);
        }

        //vrednost sa porta ide na sve portove povezane sa njim
        private void Razvedi(Port p, object value)
        {
            foreach (Port d in p.veze)
                Dostavi(d, value);
        }

        //vrednost na portu atomskog modela ide u njegov delta_x, a na portu spojenog modela dalje po vezama
        private void Dostavi(Port p, object value)
        {
            if (p.Owner is Atomic)
            {
                Atomic a = (Atomic)p.Owner;
                if (a.delta_x(new PortValue(p, value)))
                    Rasporedi(a);
            }
            else
                Razvedi(p, value);
        }

        private void Usidri()
        {
            sidroSim = Devs.TimeCurrent;
            sidroSat = sat.Elapsed.TotalSeconds;
        }

        private void Zaustavi()
        {
            lock (brava)
            {
                radi = false;
                Monitor.PulseAll(brava);
            }
            if (nit != null)
                nit.Join();
            nit = null;
        }

        private void Korak()
        {
            if (radi)
            {
                Console.WriteLine("Already running");
                return;
            }
            lock (brava)
            {
                Atomic a = SledeciPreKraja();
                if (a != null)
                {
                    if (skala > 0)
                        Thread.Sleep(TimeSpan.FromSeconds((a.tN - Devs.TimeCurrent) / skala));
                    Okini(a);
                }
                Console.WriteLine("Time " + Devs.TimeCurrent);
            }
        }

        //nit za run: okida dogadjaje u skaliranom realnom vremenu do kraja ili pauze
        private void Pokreni()
        {
            lock (brava)
                Usidri();
            while (true)
            {
                //brava se pusta posle svakog dogadjaja da bi meni mogao da pauzira ili ubaci ulaz
                lock (brava)
                {
                    if (!radi)
                        return;
                    Atomic a = SledeciPreKraja();
                    if (a == null)
                    {
                        radi = false;
                        return;
                    }
                    double cekaj = skala > 0 ? sidroSat + (a.tN - sidroSim) / skala - sat.Elapsed.TotalSeconds : 0;
                    if (cekaj > 0)
                        Monitor.Wait(brava, TimeSpan.FromSeconds(Math.Min(cekaj, 1)));
                    else
                        Okini(a);
                }
            }
        }
    }
}
