// Zamena za biblioteku DEVS# (DEVSsharp): mala radna zamena sa samo onim clanovima
// koje SimulacijeVezbe koristi, napisana prema pozivaocima.
using System.Collections.Generic;

namespace DEVSsharp
{
    public enum TimeUnit
    {
        SECONDS
    }

    public class Port
    {
        //model kome port pripada
        internal Devs Owner;
        //portovi na koje je ovaj port povezan (AddCP)
        internal List<Port> veze = new List<Port>();

        public Port(Devs owner)
        {
            Owner = owner;
        }
    }

    public class InputPort : Port
    {
        public InputPort(Devs owner) : base(owner)
        {
        }
    }

    public class OutputPort : Port
    {
        public OutputPort(Devs owner) : base(owner)
        {
        }
    }

    public class PortValue
    {
        public Port port;
        public object value;

        public PortValue(Port port, object value)
        {
            Set(port, value);
        }

        public void Set(Port port, object value)
        {
            this.port = port;
            this.value = value;
        }
    }

    public abstract class Devs
    {
        //tekuce vreme simulacije u sekundama
        public static double TimeCurrent;

        //vreme poslednjeg rasporedjivanja i vreme sledeceg dogadjaja
        internal double tL;
        internal double tN;

        //vreme proteklo od poslednjeg rasporedjivanja
        public double TimeElapsed
        {
            get { return TimeCurrent - tL; }
        }

        public Port AddIP(string name)
        {
            return new InputPort(this);
        }

        public Port AddOP(string name)
        {
            return new OutputPort(this);
        }
    }

    public abstract class Atomic : Devs
    {
        public Atomic(string name, TimeUnit tu)
        {
        }

        public abstract bool delta_x(PortValue x);
        public abstract void delta_y(ref PortValue y);
        public abstract double tau();
        public abstract void init();
    }

    public class Coupled : Devs
    {
        internal List<Devs> modeli = new List<Devs>();

        public Coupled(string name)
        {
        }

        public void AddModel(Devs model)
        {
            modeli.Add(model);
        }

        public void AddCP(Port from, Port to)
        {
            from.veze.Add(to);
        }
    }
}
