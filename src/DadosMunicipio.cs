namespace MDFe.Evmeria
{
    /// <summary>
    /// Item of the ListaMunicipios XML, and base of DadosEmitente.
    /// </summary>
    public class DadosMunicipio
    {
        private int municipioCod;
        private string municipioDes;

        public int MunicipioCod
        {
            get { return municipioCod; }
            set { municipioCod = value; }
        }

        public string MunicipioDes
        {
            get { return municipioDes; }
            set { municipioDes = value; }
        }
    }
}
