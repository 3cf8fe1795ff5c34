using System.Collections.Generic;
using DEVSsharp;

namespace SimulacijeVezbe
{
    /// <summary>
    /// Comet moving in a straight line. It stays idle until it gets start data on input_init and
    /// stops for good after the first collision.
    /// </summary>
    class Kometa : Atomic
    {
        private Vector2D pozicija;
        private Vector2D brzina;
        private double eps;

        //Ulazni portovi
        public InputPort input_mesec;
        public InputPort input_sunce;
        public InputPort input_zemlja;
        public InputPort input_init;

        //Izlazni portovi
        public OutputPort output_pozicija;
        public OutputPort output_sudar;

        //Parametri
        private Telo zemlja;
        private Telo mesec;
        private Telo sunce;
        /// <summary>
        /// True means inactive, either not yet launched or already collided. While true, tau
        /// returns MaxValue and sudar reports nothing.
        /// </summary>
        private bool neaktivna;
        /// <summary>
        /// Queued outputs. tau returns 0 while it is non-empty, so each queued value goes out in
        /// its own delta_y before the next move.
        /// </summary>
        private List<PortValue> buffer = new List<PortValue>();

        public Kometa(string name, TimeUnit tu, double eps, double Rsunca, double Rmeseca, double Rzemlje) : base(name, tu)
        {
            zemlja = new Telo();
            zemlja.R = Rzemlje;
            zemlja.pozicija = new Vector2D();

            mesec = new Telo();
            mesec.R = Rmeseca;
            mesec.pozicija = new Vector2D();

            sunce = new Telo();
            sunce.R = Rsunca;
            sunce.pozicija = new Vector2D();

            // Starts inactive, so the planet positions arriving before launch cannot trigger
            // collision checks against an unset comet position.
            neaktivna = true;
            this.eps = eps;

            //DEFINISEMO PORTOVE
            input_mesec = (InputPort)AddIP("input_mesec");
            input_sunce = (InputPort)AddIP("input_sunce");
            input_zemlja = (InputPort)AddIP("input_zemlja");

            output_pozicija = (OutputPort)AddOP("output_pozicija");
            output_sudar = (OutputPort)AddOP("output_sudar");
            
            input_init = (InputPort)AddIP("input_init");


            //pozovi init funkciju za pocetne parametre
            init();
        }

        public override bool delta_x(PortValue x)
        {
            if (x.port == this.input_init)
            {
                // Expects exactly two vectors: element 0 is the start position and element 1 is
                // the velocity.
                List<Vector2D> t = (List<Vector2D>)x.value;
                this.pozicija = t[0];
                this.brzina = t[1];

                //aktiviraj telo
                this.neaktivna = false;
                return true;
            }
            //Ulazne informacije
            if (x.port == input_zemlja)
            {
                //azuriranje za zemlju
                zemlja.pozicija = (Vector2D)x.value;

                //proveravamo sudare
                if (sudar())
                {
                    // sudar already set neaktivna and queued the message, so this assignment only
                    // repeats it. Returning true makes the engine reschedule so the queued message
                    // is sent.
                    neaktivna = true;
                    return true;
                }

                // No collision means no state change the scheduler must see, so the current wait
                // is kept.
                return false;
            }
            else if (x.port == input_sunce)
            {
                //azuriranje za sunce
                sunce.pozicija = (Vector2D)x.value;

                //proveravamo sudare
                if (sudar())
                {
                    neaktivna = true;
                    return true;
                }

                return false;
            }
            else if (x.port == input_mesec)
            {
                //azuriranje za mesec
                mesec.pozicija = (Vector2D)x.value;

                //proveravamo sudare
                if (sudar())
                {
                    neaktivna = true;
                    return true;
                }

                return false;
            }

            return false;
        }

        /// <summary>
        /// Sends one queued value if any exist. Otherwise it advances the position and queues it,
        /// so a move and its report take two internal steps.
        /// </summary>
        public override void delta_y(ref PortValue y)
        {

            if (buffer.Count>0)
            {
                //posalji podatak iz bafera
                y = buffer[0];
                buffer.RemoveAt(0);
            }
            else
            {
                

                //azuriranje pozicije komete - jednostavan eulerov algoritam za integraciju
                pozicija = pozicija + brzina * base.TimeElapsed;

                // The position is queued before the collision check, so the log gets the final
                // position first and then the collision message.
                buffer.Add(new PortValue(output_pozicija, pozicija));

                //proveri da li je doslo do sudara
                if (!neaktivna)
                    sudar();
            }
        }

        public override void init()
        {
        }

        /// <summary>
        /// The step time is chosen so each move covers eps in distance. For eps=1 and velocity
        /// (3,4), speed is 5 and the wait is 0.2 s. A zero velocity gives division by zero.
        /// </summary>
        public override double tau()
        {
            if (buffer.Count > 0)
                return 0;           //posalji podatke o stanju
            else if (neaktivna)                          //ako je doslo do sudara
                return double.MaxValue;
            else
                return eps / brzina.Intensity();                 //sracunaj novu vrednost isceka kako bi se pozvao delta_y
        }

        /// <summary>
        /// Checks the moon, then the sun, then the earth. Only the first hit is reported, and a hit
        /// is a distance at or below the radius.
        /// </summary>
        private bool sudar()
        {
            //provera da li je doslo do sudara
            if (neaktivna)
                return false;

            //proveravamo da li je doslo do sudara sa mesecom, suncem ili zemljom
            if ((pozicija - mesec.pozicija).Intensity() <= mesec.R)
            {
                neaktivna = true;
                buffer.Add(new PortValue(output_sudar, "Doslo je do sudara sa mesecom"));
                return true;
            } else if ((pozicija - sunce.pozicija).Intensity() <= sunce.R)
            {
                neaktivna = true;
                buffer.Add(new PortValue(output_sudar, "Doslo je do sudara sa suncem"));
                return true;
            } else if ((pozicija - zemlja.pozicija).Intensity() <= zemlja.R)
            {
                neaktivna = true;
                buffer.Add(new PortValue(output_sudar, "Doslo je do sudara sa zemljom"));
                return true;
            }
            return false;
        }
    }
}
