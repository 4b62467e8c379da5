/*
 * Base for connectors to an external system: derived classes supply the system symbol, Connect and
 * Disconnect, and the logger and two configuration objects are set as properties. The protected
 * helpers read Ekspkonf, so it must be set before they are called. Each helper reads a switch or
 * field name from configuration, pulls the matching Zamhead field, adds configured prefixes and
 * trims the result, so the same connector follows each installation's settings.
 */
using ZalleVia.Entities;
using ZalleVia.Interfaces;

namespace ZalleVia
{
    public abstract class FKConnector
    {
        // Logger
        public ILogger L { get; set; }

        // Konfiguracje
        public Ekspkonf Ekspkonf { get; set; }
        public Konfimport Konfimport { get; set; }

        /// <summary>
        /// Symbol systemu zewnętrznego (FK, GenXL, itp.)
        /// </summary>
		public abstract string SystemOut { get; }

        /// <summary>
        /// Connect to external system.
        /// </summary>
        public abstract bool Connect();

        /// <summary>
        /// Called once after connection was successfully established.
        /// </summary>
        public virtual void OnAfterConnect()
        {
        }

        /// <summary>
		/// Disconnect from external system.
		/// </summary>
		public abstract void Disconnect();

        /// <summary>
        /// For testing purposes only.
        /// </summary>
        public virtual void OnTest()
        {
        }

        /// <summary>
        /// Zwraca właściwości do uzupełnienia uwag itp na podstawie pól konfiguracji
        /// </summary>
		protected string WartoscPola(Zamhead z, string paramField, string paramDef = "", string paramPrefix = "", string paramSufix = "") {
            // An unset field key, or a key whose value is blank, returns an empty string before
            // any order field is read.
            if (string.IsNullOrWhiteSpace(paramField) || string.IsNullOrWhiteSpace(Ekspkonf.GetParam(paramField, paramDef))) {
                return "";
            }

            // The configured value names an order field; a value that matches no case is passed on
            // as literal text, so configuration can supply fixed wording.
            string param = Ekspkonf.GetParam(paramField, paramDef);
            // Przepisz pole na parametr
            switch (param)
            {
                case "NUMER":
                    param = z.Numer.ToString();
                    break;

                case "NUMEROBCY":
                    param = z.Numerobcy;
                    break;

                case "UWAGI":
                    param = z.Uwagi;
                    break;

                case "NUMEREXX":
                    param = z.Numerexx;
                    break;

                case "NUMERSTR":
                    param = z.Numerstr;
                    break;

                case "KATEGORIA":
                    param = (z.Kategoria == null) ? "" : z.Kategoria.Nazwa;
                    break;

                case "OPIS":
                    param = z.Opis;
                    break;
            }

            if (!string.IsNullOrWhiteSpace(param))
            {
                // paramPrefix and paramSufix are configuration key names, not text; their values
                // wrap the field. For example, a value of NUMEROBCY, Numerobcy "AB/1" and a prefix
                // setting of "Nr " give "Nr AB/1". Blank fields get no prefix or suffix.
                param = Ekspkonf.GetParam(paramPrefix, "") + param + Ekspkonf.GetParam(paramSufix, "");
            }

            // A null field becomes empty, and the trim strips spaces that a prefix or suffix adds
            // at the ends.
            return (param ?? "").Trim();
        }

        /// <summary>
        /// Zwraca operatora zgodnie z przekazaną nazwą pola. Gdy nie znajdzie zwróci null.
        /// </summary>
		protected Operator OperatorZamowienia(Zamhead z, string paramField, string paramDef = "") {
            string pole = Ekspkonf.GetParam(paramField, paramDef);
            // Only the three operator field names are recognised; any other configured value,
            // including the default, yields null, so callers must handle a missing operator.
            switch (pole)
            {
                case "IDOPERATORA":
                    return z.Operator;
                case "IDOPERATORAZATW":
                    return z.OperatorZatw;
                case "IDOPERATORAAKC":
                    return z.OperatorAkc;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Na podstawie konfiguracji tworzy uwagi dla faktur dodając odpowiednie pola
        /// </summary>
		protected string Uwagi(Zamhead z) {
            string uwagi = "";

            // A block is enabled only by the exact value 1 and is skipped when its order field is
            // blank. Blocks append in a fixed order, and each one ends with CRLF.
            if (Ekspkonf.GetParamAny("", "ZAMHEAD_UWAGI_NUMERSTR").Equals("1") && !string.IsNullOrWhiteSpace(z.Numerstr)) {

                uwagi += Ekspkonf.GetParam("ZAMHEAD_UWAGI_NUMERSTR_PREFIX", "") + z.Numerstr + "\r\n";

            }

            // Unlike the NUMERSTR block, this passes both the ZAMHEAD_ key and the shorter key to
            // GetParamAny.
            if (Ekspkonf.GetParamAny("", "ZAMHEAD_UWAGI_NUMEROBCY", "UWAGI_NUMEROBCY").Equals("1") && !string.IsNullOrWhiteSpace(z.Numerobcy)) {

                uwagi += Ekspkonf.GetParamAny("", "ZAMHEAD_UWAGI_NUMEROBCY_PREFIX", "UWAGI_NUMEROBCY_PREFIX") + z.Numerobcy + "\r\n";

            }

            if (Ekspkonf.GetParamAny("", "ZAMHEAD_UWAGI_NUMEREXX", "UWAGI_NUMEREXX").Equals("1") && !string.IsNullOrWhiteSpace(z.Numerexx)) {

                uwagi += Ekspkonf.GetParamAny("", "ZAMHEAD_UWAGI_NUMEREXX_PREFIX", "UWAGI_NUMEREXX_PREFIX") + z.Numerexx + "\r\n";

            }

            if (Ekspkonf.GetParamAny("", "ZAMHEAD_UWAGI_UWAGI", "UWAGI_UWAGI").Equals("1") && !string.IsNullOrWhiteSpace(z.Uwagi)) {

                uwagi += Ekspkonf.GetParamAny("", "ZAMHEAD_UWAGI_UWAGI_PREFIX", "UWAGI_UWAGI_PREFIX") + z.Uwagi + "\r\n";

            }

            if (Ekspkonf.GetParamAny("", "ZAMHEAD_UWAGI_OPIS", "UWAGI_OPIS").Equals("1") && !string.IsNullOrWhiteSpace(z.Opis)) {

                uwagi += Ekspkonf.GetParamAny("", "ZAMHEAD_UWAGI_OPIS_PREFIX", "UWAGI_OPIS_PREFIX") + z.Opis + "\r\n";

            }

            // Trim drops the last block's trailing CRLF. For example, NUMEROBCY on with prefix
            // "Obcy: " and Numerobcy X1, plus OPIS on with Opis abc, give "Obcy: X1", CRLF, "abc".
            return uwagi.Trim();

        }

        /// <summary>
        /// Na podstawie konfiguracji tworzy opisy dla faktur dodając odpowiednie pola
        /// </summary>
		protected string Opis(Zamhead z) {

            string opis = "";

            // ZAMHEAD_OPIS_USER holds the name of an order property. When that property exists,
            // its value opens the description, converted with As so that null becomes empty.
            if (Ekspkonf.GetParam("ZAMHEAD_OPIS_USER", "").IsNotEmpty() && z.HasProperty(Ekspkonf.GetParam("ZAMHEAD_OPIS_USER", ""))) {

                opis += z[Ekspkonf.GetParam("ZAMHEAD_OPIS_USER", "")].As<string>()
                    + "\r\n";

            }

            // The remaining blocks follow Uwagi but read only ZAMHEAD_OPIS_ keys, so the
            // description is configured apart from the remarks.
            if (Ekspkonf.GetParam("ZAMHEAD_OPIS_NUMERSTR", "").Equals("1") && !string.IsNullOrWhiteSpace(z.Numerstr)) {

                opis += Ekspkonf.GetParam("ZAMHEAD_OPIS_NUMERSTR_PREFIX", "") + z.Numerstr + "\r\n";

            }

            if (Ekspkonf.GetParam("ZAMHEAD_OPIS_NUMEROBCY", "").Equals("1") && !string.IsNullOrWhiteSpace(z.Numerobcy)) {

                opis += Ekspkonf.GetParam("ZAMHEAD_OPIS_NUMEROBCY_PREFIX", "") + z.Numerobcy + "\r\n";

            }

            if (Ekspkonf.GetParam("ZAMHEAD_OPIS_NUMEREXX", "").Equals("1") && !string.IsNullOrWhiteSpace(z.Numerexx)) {

                opis += Ekspkonf.GetParam("ZAMHEAD_OPIS_NUMEREXX_PREFIX", "") + z.Numerexx + "\r\n";

            }

            if (Ekspkonf.GetParam("ZAMHEAD_OPIS_UWAGI", "").Equals("1") && !string.IsNullOrWhiteSpace(z.Uwagi)) {

                opis += Ekspkonf.GetParam("ZAMHEAD_OPIS_UWAGI_PREFIX", "") + z.Uwagi + "\r\n";

            }

            if (Ekspkonf.GetParam("ZAMHEAD_OPIS_OPIS", "").Equals("1") && !string.IsNullOrWhiteSpace(z.Opis)) {

                opis += Ekspkonf.GetParam("ZAMHEAD_OPIS_OPIS_PREFIX", "") + z.Opis + "\r\n";

            }

            return opis.Trim();

        }
    }
}
