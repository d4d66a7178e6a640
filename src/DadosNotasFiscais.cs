/*
 * Holds one invoice row. The public property names differ from the fields because the tests read
 * the XML elements by these exact names (chNFe, emissao, cpf_cnpj_dest, valor), so renaming a
 * property changes what they find.
 */
namespace MDFe.Evmeria
{
    /// <summary>
    /// Item of the ListaNotas XML.
    /// </summary>
    public class DadosNotasFiscais
    {
        private string chaveNFe;
        private string serie;
        private int numero;
        /// <summary>
        /// Kept as text: Evmeria and Spress fill it in different date-time formats, and the tests
        /// expect each one as given.
        /// </summary>
        private string dataEmissao;
        private string cpfCnpjDestinatario;
        private decimal valorTotal;

        public string chNFe
        {
            get { return chaveNFe; }
            set { chaveNFe = value; }
        }

        public string Serie
        {
            get { return serie; }
            set { serie = value; }
        }

        public int Numero
        {
            get { return numero; }
            set { numero = value; }
        }

        public string emissao
        {
            get { return dataEmissao; }
            set { dataEmissao = value; }
        }

        public string cpf_cnpj_dest
        {
            get { return cpfCnpjDestinatario; }
            set { cpfCnpjDestinatario = value; }
        }

        public decimal valor
        {
            get { return valorTotal; }
            set { valorTotal = value; }
        }
    }
}
