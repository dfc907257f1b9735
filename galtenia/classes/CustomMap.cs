/*
 * Map subclass that carries a list of circles, each a map position with a radius; the list starts
 * empty so callers can add to it.
 */
using System.Collections.Generic;
using Xamarin.Forms;
namespace galtenia.classes
{
    public class CustomMap:Xamarin.Forms.Maps.Map
    {
        public List<CustomCircle> Circle { get; set; }
        public CustomMap()
        {
            Circle = new List<CustomCircle>();
            
        }
    }

    public class CustomCircle
    {
        public Xamarin.Forms.Maps.Position Position { get; set; }
        public double Radius { get; set; }
    }
}
