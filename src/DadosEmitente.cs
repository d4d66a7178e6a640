/*
 * Holds one issuer's identity, address and contact fields as plain get/set strings with no checks.
 * It inherits MunicipioCod and MunicipioDes, so one item carries the municipality along with the
 * address. The tests read these values back by property name from the XML that
 * SelecionaDadosEmitente returns.
 */
namespace MDFe.Evmeria
{
    /// <summary>
    /// Item of the Lista XML of the issuer; the municipality comes from DadosMunicipio.
    /// </summary>
    public class DadosEmitente : DadosMunicipio
    {
        /// <summary>
        /// In the returned XML the tests expect bare digits here, even when Spress was queried with
        /// a punctuated CNPJ.
        /// </summary>
        private string cNPJ;
        private string iE;
        private string nome;
        private string fantasia;
        private string logradouro;
        private string numero;
        private string complemento;
        private string bairro;
        private string cEP;
        private string uF;
        /// <summary>
        /// The tests expect the phone number as formatted text, with the area code in parentheses.
        /// </summary>
        private string fone;
        private string email;

        public string CNPJ
        {
            get { return cNPJ; }
            set { cNPJ = value; }
        }

        public string IE
        {
            get { return iE; }
            set { iE = value; }
        }

        public string Nome
        {
            get { return nome; }
            set { nome = value; }
        }

        public string Fantasia
        {
            get { return fantasia; }
            set { fantasia = value; }
        }

        public string Logradouro
        {
            get { return logradouro; }
            set { logradouro = value; }
        }

        public string Numero
        {
            get { return numero; }
            set { numero = value; }
        }

        public string Complemento
        {
            get { return complemento; }
            set { complemento = value; }
        }

        public string Bairro
        {
            get { return bairro; }
            set { bairro = value; }
        }

        public string CEP
        {
            get { return cEP; }
            set { cEP = value; }
        }

        public string UF
        {
            get { return uF; }
            set { uF = value; }
        }

        public string Fone
        {
            get { return fone; }
            set { fone = value; }
        }

        public string Email
        {
            get { return email; }
            set { email = value; }
        }
    }
}
