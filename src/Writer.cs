using System;
using DEVSsharp;
using System.IO;

namespace SimulacijeVezbe
{
    /// <summary>
    /// Writes one CSV line to the file each time any input changes the state.
    /// </summary>
    class Writer : Atomic
    {
        private Vector2D zemlja;        //zemlja
        private Vector2D mesec;         //Mesec
        private Vector2D sunce;         //sunce

        private Vector2D kometa;        //kometa

        private string poruka;          //poruka

        //pomocni parametri za upis vektora u csv fajl
        private StreamWriter writer;
        private string fileName;

        //ulazni portovi
        public InputPort input_mesec;
        public InputPort input_sunce;
        public InputPort input_zemlja;
        public InputPort input_kometa;
        public InputPort input_sudar;

        private bool grejalica;
        private double temperatura;

        private bool promena;              //da li ima promena stanja

        /// <summary>
        /// Holds a leading comma plus the message, so the line gets one extra column only on the
        /// row where a collision happens.
        /// </summary>
        private string sudarTekst;             //tekst o sudaru; ako je prazan nema sudara

        public Writer(string name, TimeUnit tu, string fileName) : base(name, tu)
        {
            this.fileName = fileName;           //fajl za smestanje upisa

            zemlja = new Vector2D();            //podatci stanja u zemlji
            sunce = new Vector2D();             //podatci stanja u suncu
            mesec = new Vector2D();             //podatci stanja u mesecu
            kometa = new Vector2D();            //podatci stanja u kometi

            input_mesec = (InputPort)AddIP("input_mesec");
            input_sunce = (InputPort)AddIP("input_sunce");
            input_zemlja = (InputPort)AddIP("input_zemlja");
            input_kometa = (InputPort)AddIP("input_kometa");
            input_sudar = (InputPort)AddIP("input_sudar");

            sudarTekst = "";

            this.init();
        }

        public override bool delta_x(PortValue x)
        {
            //update
            if (x.port == input_mesec)
            {
                mesec = (Vector2D)x.value;

                promena = true;            //javi da je stanje promenjeno
                return true;                
            }
            else if (x.port == input_kometa)
            {
                kometa = (Vector2D)x.value;

                promena = true;            //javi da je stanje promenjeno
                return true;
            }
            else if (x.port == input_sunce)
            {
                sunce = (Vector2D)x.value;

                promena = true;            //javi da je stanje promenjeno
                return true;
            }
            else if (x.port == input_zemlja)
            {
                zemlja = (Vector2D)x.value;

                promena = true;            //javi da je stanje promenjeno
                return true;
            }
            //detekcija
            else if (x.port == input_sudar)
            {
                sudarTekst = "," + x.value;

                //nakon sudara kometa se upisuje u (0,0)
                kometa.X = 0;
                kometa.Y = 0;


                promena = true;            //javi da je stanje promenjeno
                return true;
            }

            return false;
        }

        /// <summary>
        /// The line is built from the last values received on each port, so bodies that did not
        /// change in this step repeat their earlier position.
        /// </summary>
        public override void delta_y(ref PortValue y)
        {
            //evidencija stanja
            //upisi u fajl
            /*
             * time, xsunca, ysunca, xzemlje, yzemlje, xmesec, ymesec, xkomete, ykomete
             * */
            string s = Devs.TimeCurrent + "," + sunce.X + "," + sunce.Y
                    + "," + zemlja.X + "," + zemlja.Y;

            s = s + "," + mesec.X + "," + mesec.Y
                + "," + kometa.X + "," + kometa.Y;

            s += sudarTekst;
            //upisuj u fajl
            writer.WriteLine(s);
            // The line is flushed at once so the file stays complete even if the console run is
            // stopped abruptly.
            writer.Flush();
            //javi da nema promena
            promena = false;
            // The message is cleared after one row so it does not appear on later rows.
            sudarTekst = "";

        }

        /// <summary>
        /// Recreates the file with its header and overwrites any existing file. A writer left open
        /// from an earlier run is closed first.
        /// </summary>
        public override void init()
        {
            promena = false;



            if (writer != null)
                writer.Close();
            writer = new StreamWriter(fileName);
            writer.WriteLine("Time [s], X Sunca, Y Sunca, X Zemlje, Y Zemlje, X meseca, Y meseca, X Komete, Y Komete");
            writer.Flush();
        }

        /// <summary>
        /// Acts at once after any change, so each group of inputs produces a row in the same time
        /// step.
        /// </summary>
        public override double tau()
        {
            //nema promena stanja ne rade nista
            if (!promena)
                return Double.MaxValue;
            else
                return 0;
        }

    }
}
