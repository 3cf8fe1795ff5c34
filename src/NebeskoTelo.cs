using System.Collections.Generic;
using DEVSsharp;

namespace SimulacijeVezbe
{
    /// <summary>
    /// Body moving on a circle around a centre. It can take a new centre from input_telo, so it can
    /// follow a moving parent body.
    /// </summary>
    class NebeskoTelo : Atomic
    {
        private double Trev;                 //period revolucije
        private Vector2D pozicija;          //pozicija tela
        private Vector2D centar;            //centar rotacije
        private double R;
        private double eps;

        //izlazni port
        public OutputPort output_pozicija;
        public InputPort input_telo;

        //pomocni parametri za realizaciju nebeskog tela
        private double PI = 3.14;
        private bool stat = false;          //da li je u statickom rezimu

        private List<PortValue> buffer = new List<PortValue>();

        public NebeskoTelo(string name, TimeUnit tu, double Trev, Vector2D pozicija, double R, double eps, Vector2D centar) : base(name, tu)
        {
            this.Trev = Trev;               //inicijalizacija vrednosti periode i pocetne pozicije
            this.pozicija = pozicija;
            this.centar = centar;
            this.eps = eps;
            this.R = R;

            output_pozicija = (OutputPort)AddOP("output_pozicija");
            input_telo = (InputPort)AddIP("input_telo");

            // The start position is queued so the first output at time 0 reports it before any
            // motion.
            buffer.Add(new PortValue(output_pozicija, pozicija));

            //pozovi init funkciju za pocetne parametre
            init();
        }

        /// <summary>
        /// Catches up the arc length travelled since the last event with the old centre, then
        /// moves with the centre to the new one, so the radius stays the same. Swapping the order
        /// would rotate around the wrong point.
        /// </summary>
        public override bool delta_x(PortValue x)
        {
            if (x.port == input_telo)
            {
                //pomeri nebesko tela shodno proteklom vremenu
                //azuriraj parametre
                //azuriraj polozaj tela u odnosu na drugo telo
                double r = (pozicija - centar).Intensity();
                // A linear speed, circumference over period. For r=30 and Trev=10 that gives 18.84
                // units per second.
                double brzina = 2d * r * PI / Trev;             //rac. brzinu kretanja po orbiti
                double pomeraj = brzina * base.TimeElapsed;         //rac. pomeraj
                move(pomeraj);          //pomeri telo za razrec

                //pomeri telo zajedno sa centrom
                pozicija = pozicija + ((Vector2D)x.value - centar);
                this.centar = (Vector2D)x.value;

                return true;        
            }
            return false;
        }

        public override void delta_y(ref PortValue y)
        {
            if(buffer.Count > 0)
            {
                //posalji vrednost pozicije count = 0
                y = buffer[0];
                buffer.RemoveAt(0);
            }
            else
            { 
                //pomeri telo za eps
                //najjednostavniji euler
                move(eps);
                // y is set on the object passed in, not replaced as the buffered branch does.
                y.Set(output_pozicija, pozicija);
            }
        }

        public override void init()
        {
        }

        public override double tau()
        {
            if (this.buffer.Count > 0)
                return 0;
            else if (eps < 0)
                return double.MaxValue;
            else
            {
                //izracunavanje brzine kretanja po orbiti
                double r = (pozicija - centar).Intensity();
                double brzina = 2d * r * PI / Trev;
                //sracunaj novu vrednost isceka kako bi se pozvao delta_y
                return eps/brzina;    
            }
        }

        /// <summary>
        /// Rotates by arc length duzina, giving an angle of duzina/r in radians. When r is 0 the
        /// angle becomes NaN or infinite.
        /// </summary>
        private void move(double duzina)
        {
            //pomera telo za duzinu
            //racunvanje radijusa rotacije
            double r = (pozicija - centar).Intensity();

            //pomocni vektor za rotaciju
            Vector2D tmp = pozicija - centar;
            //rotiranje oko centra za odredjeni ugao
            tmp.Rotate(duzina / r);
            //azuriranje polozaja tela
            pozicija = centar + tmp;

        }


    }
}
