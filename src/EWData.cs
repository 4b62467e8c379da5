/*
 * Bundles the export and import configuration with one database entity so they travel together as
 * a single object. The entity goes into whichever of the four typed properties matches its runtime
 * type.
 */
using ZalleVia.Entities;

namespace ZalleVia
{
    public class EWData
    {
        public Ekspkonf Ekspkonf { get; set; }
        public Konfimport Konfimport { get; set; }

        public Towar Towar { get; set; }
        public Kontrahent Kontrahent { get; set; }
        public Zamhead Zamhead { get; set; }
        public Fakhead Fakhead { get; set; }

        public EWData() { 
        }

        public EWData(Ekspkonf ekspkonf, Konfimport konfimport, DbEntity entity)
        {
            this.Ekspkonf = ekspkonf;
            this.Konfimport = konfimport;

            // An entity of any other type, or null, matches no case and leaves all four entity
            // properties null.
            switch (entity)
            {
                case Towar t:
                    Towar = t;
                    break;
                case Kontrahent k:
                    Kontrahent = k;
                    break;
                case Zamhead z:
                    Zamhead = z;
                    break;
                case Fakhead f:
                    Fakhead = f;
                    break;
            }
        }
    }
}
