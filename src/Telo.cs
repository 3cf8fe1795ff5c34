/*
 * Pairs a body's radius with its position for the comet's collision checks.
 */
namespace SimulacijeVezbe
{
    class Telo
    {
        /// <summary>
        /// A hit counts when the distance is at most this radius.
        /// </summary>
        public double R;                        //poluprecnik tela
        public Vector2D pozicija;
    }
}
