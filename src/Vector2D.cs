using System;

namespace SimulacijeVezbe
{
    /// <summary>
    /// Klasa koja predstavlja 2D vektor
    /// </summary>
    public class Vector2D
    {
        double x;
        double y;

        /// <summary>
        /// X koordinata vektora
        /// </summary>
        public double X
        {
            get { return x; }
            set { x = value; }
        }
        /// <summary>
        /// Y koordinata vektora
        /// </summary>
        public double Y
        {
            get { return y; }
            set { y = value; }
        }

        /// <summary>
        /// Konstruktor za 2D vektor
        /// </summary>
        public Vector2D()
        {
            this.Init(0, 0);
        }

        /// <summary>
        /// Konstruktor za 2D vektor
        /// </summary>
        /// <param name="x">X koordinata vektora</param>
        /// <param name="y">Y koordinata vektora</param>
        public Vector2D(double x, double y)
        {
            this.Init(x, y);
        }

        /// <summary>
        /// Konstruktor za kopiranje vektora
        /// </summary>
        public Vector2D(Vector2D v)
        {
            this.Init(v.x, v.y);
        }

        private void Init(double x, double y)
        {
            this.x = x;
            this.y = y;
        }

        /// <summary>
        /// Metoda koja izračunava intenzitet vektora
        /// </summary>
        /// <returns>Intenzitet vektora</returns>
        public double Intensity()
        {
            return Math.Sqrt(x * x + y * y);
        }

        /// <summary>
        /// Metoda koja skalarno množi datog vektora sa vektorom za tačku v1=(x,y)
        /// </summary>
        /// <param name="v">Drugi vektor</param>
        /// <returns>Skalarni proizvod vektora v1 i v2</returns>
        public double DotProduct(Vector2D v)
        {
            return (x * v.x + y * v.y);
        }

        /// <summary>
        /// Metoda koja rotira vektor u 2D prostoru za ugao phi
        /// </summary>
        /// <param name="phi">Ugao rotacije u radijanima</param>
        public void Rotate(double phi)
        {
            double x1 = x * Math.Cos(phi) - y * Math.Sin(phi);
            double y1 = x * Math.Sin(phi) + y * Math.Cos(phi);
            x = x1;
            y = y1;
        }

        /// <summary>
        /// Operator sabiranja koji vraća novi vektor kao zbir vektora a i b
        /// </summary>
        /// <param name="a">Prvi vektor</param>
        /// <param name="b">Drugi vektor</param>
        public static Vector2D operator +(Vector2D a, Vector2D b)
        {
            Vector2D ret = new Vector2D(a);
            ret.x += b.x;
            ret.y += b.y;
            return ret;
        }

        /// <summary>
        /// Operator oduzimenaj koji vraća novi vektor kao razliku vektroa a i b
        /// </summary>
        /// <param name="a">Vektor umanjenik</param>
        /// <param name="b">Vektor umanilac</param>
        public static Vector2D operator -(Vector2D a, Vector2D b)
        {
            Vector2D ret = new Vector2D(a);
            ret.x -= b.x;
            ret.y -= b.y;
            return ret;
        }

        /// <summary>
        /// Operator množenja vektora skalarom. Vraća novi vektor množen skalarom. 
        /// </summary>
        /// <param name="a">Vektor koji se množi</param>
        /// <param name="k">Skalar kojim se vektor množi</param>
        public static Vector2D operator *(Vector2D a, double k)
        {
            Vector2D ret = new Vector2D(a);
            ret.x *= k;
            ret.y *= k;
            return ret;
        }

        /// <summary>
        /// Operator za proveru identičnosti vektora. Ovde se uzima u obzir određena tačnost.
        /// </summary>
        /// <param name="a">Prvi vektor</param>
        /// <param name="b">Drugi vektor</param>
        public static bool operator ==(Vector2D a, Vector2D b)
        {
            // Equality within 1e-6 per coordinate, so it is not transitive. A null operand throws,
            // and Equals and GetHashCode keep reference semantics.
            bool ret = false;

            if (Math.Abs(a.x - b.x) < .000001 && Math.Abs(a.y - b.y) < .000001)
                ret = true;

            return ret;
        }

        /// <summary>
        /// Operator za proveru neidentičnosti vektora. Takođe se uzima u obzir određena tačnost koderi operatora jednako.
        /// </summary>
        public static bool operator !=(Vector2D a, Vector2D b)
        {
            bool ret = true;

            if (Math.Abs(a.x - b.x) < .000001 && Math.Abs(a.y - b.y) < .000001)
                ret = false;

            return ret;
        }

        /// <summary>
        /// Metoda vraća string koji predstavlja vektor v predstavljen u 2d prostoru
        /// </summary>
        /// <returns>Metoda vraća string koji predstavlja vektor v predstavljen u 2d prostoru</returns>
        public override String ToString()
        {
            return "Vector2D(" + x + ", " + y + ")";
        }

    }
}
