using DEVSsharp;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SimulacijeVezbe
{
    class Program
    {
        static void Main(string[] args)
        {
            //konstrukcija modela
            Sistem s = new Sistem("sistem");
            //instanca simulatora
            SRTEngine eng = new SRTEngine(s, 10000, InputFunction);
            //pozovi konzolni meni
            eng.RunConsoleMenu();
        }

        /// <summary>
        /// Called by the engine for console input. A line starting with 'k' is followed by a line
        /// of four integers separated by single spaces: x, y, vx, vy. Any other line, or a
        /// following line that is not four integers, produces an empty input.
        /// </summary>
        static PortValue InputFunction(Devs model)
        {
            Sistem sistem = (Sistem)model;            //cast na odredjeni model sistema

            //procitaj prvi karakter
            string linija = Console.ReadLine();
            char ch = string.IsNullOrEmpty(linija) ? ' ' : linija.ElementAt(0);

            if (ch == 'k')          //unesen je nov model komete
            {
                //citanje novih parametara kometa
                string[] str = (Console.ReadLine() ?? "").Split(' ');
                int x, y, vx, vy;

                //red koji nema cetiri cela broja ne dira nijedan model
                if (str.Length < 4 || !int.TryParse(str[0], out x) || !int.TryParse(str[1], out y)
                    || !int.TryParse(str[2], out vx) || !int.TryParse(str[3], out vy))
                    return new PortValue(null, null);

                List<Vector2D> lst = new List<Vector2D>();

                lst.Add(new Vector2D(x, y));    //pocetna pozicija
                lst.Add(new Vector2D(vx, vy));    //pocetna brzina

                //vrati struct sa informacijama za pocetne parametre
                return new PortValue(sistem.input, lst);

            }
            else
                return new PortValue(null, null);       //ne diraj nijedan model

        }


    }
}
