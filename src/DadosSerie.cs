/*
 * Holds one series as a code and a description, both strings; the tests read only SerieCod and
 * expect a numeric code there.
 */
namespace MDFe.Evmeria
{
    /// <summary>
    /// Item of the ListaSeries XML.
    /// </summary>
    public class DadosSerie
    {
        private string serieCod;
        private string serieDes;

        public string SerieCod
        {
            get { return serieCod; }
            set { serieCod = value; }
        }

        public string SerieDes
        {
            get { return serieDes; }
            set { serieDes = value; }
        }
    }
}
