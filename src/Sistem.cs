using DEVSsharp;

namespace SimulacijeVezbe
{
    class Sistem : Coupled
    {
        public InputPort input;
        public Sistem(string name) : base(name)
        {
            //dimenzije orbita
            Vector2D pozicijaSunca = new Vector2D(0, 0);
            // The earth starts 30 units from the sun and the moon 5 units from the earth.
            Vector2D pozicijaZemlje = new Vector2D(30, 0);
            Vector2D pozicijaMeseca = new Vector2D(35, 0);

            //početne dimenzije planeta i polozaji
            NebeskoTelo sunce = new NebeskoTelo("sunce", TimeUnit.SECONDS, 10, pozicijaSunca, 10, -1, pozicijaSunca);
            NebeskoTelo zemlja = new NebeskoTelo("zemlja", TimeUnit.SECONDS, 10, pozicijaZemlje, 1, 1, pozicijaSunca);
            // The moon orbits the earth's start position until the first earth output gives it the
            // current position.
            NebeskoTelo mesec = new NebeskoTelo("mesec", TimeUnit.SECONDS, 1, pozicijaMeseca,0.3,0.3,pozicijaZemlje);

            //postavljanje ulaznog porta za podatke pocetnog stanja komete
            input = (InputPort)AddIP("input");

            //dodavanje modela
            AddModel(sunce);
            AddModel(zemlja);
            AddModel(mesec);

            //inicijalizacija komete
            Kometa k = new Kometa("kometa", TimeUnit.SECONDS, 1, 10, 0.3, 1);
            AddModel(k);

            //podatci sistema
            Writer w = new Writer("writer", TimeUnit.SECONDS, "nebeska-tela.csv");
            AddModel(w);

            //konekcije za rasporedjivanje modela
            AddCP(zemlja.output_pozicija, mesec.input_telo);
            AddCP(zemlja.output_pozicija, k.input_zemlja);
            AddCP(sunce.output_pozicija, k.input_sunce);
            AddCP(mesec.output_pozicija, k.input_mesec);

            //provezivanje plenate sa sistemom za upis
            AddCP(zemlja.output_pozicija, w.input_zemlja);
            AddCP(sunce.output_pozicija, w.input_sunce);
            AddCP(mesec.output_pozicija, w.input_mesec);
            AddCP(k.output_pozicija, w.input_kometa);
            AddCP(k.output_sudar, w.input_sudar);

            //ulazni podaci iz callback-a
            AddCP(input, k.input_init);
        }

    }
}
