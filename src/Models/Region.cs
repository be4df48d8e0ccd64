/*
 * A plain data holder that pairs a region's name with its description.
 */
namespace garbeVio.Models
{
    public class Region
    {
        public string Name { get; set; }
        public string Description { get; set; }
    }
}
