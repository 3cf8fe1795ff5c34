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
        /// of four integers separated by single spaces: x, y, vx, vy. Any other line produces an
        /// empty input.
        /// </summary>
        static PortValue InputFunction(Devs model)
        {
            Sistem cast = (Sistem)model;            //cast na odredjeni model sistema

            //procitaj prvi karakter
            string linija = Console.ReadLine();
            char ch = string.IsNullOrEmpty(linija) ? ' ' : linija.ElementAt(0);

            if (ch == 'k')          //unesen je nov model komete
            {
                //citanje novih parametara kometa
                string[] str = Console.ReadLine().Split(' ');

                List<Vector2D> lst = new List<Vector2D>();

                lst.Add(new Vector2D(int.Parse(str[0]), int.Parse(str[1])));    //pocetna pozicija
                lst.Add(new Vector2D(int.Parse(str[2]), int.Parse(str[3])));    //pocetna brzina

                //vrati struct sa informacijama za pocetne parametre
                return new PortValue(cast.input, lst);

            }
            else
                return new PortValue(null, null);       //ne diraj nijedan model

        }


    }
}
