/*
 * Carries the connection settings that Evmeria reads from and writes to the INI file: a numeric
 * database type, a provider name, host, database, user and password, each as a plain get/set
 * property with no checks.
 */
using System.Data.Common;
using System.Data.SqlClient;
using System.Windows.Forms;

namespace MDFe.Evmeria
{
    public class DadosConexao
    {
        /// <summary>
        /// Database type code. Only 3 (Oracle) and 4 (SQL Server) are mapped by Evmeria.
        /// </summary>
        private int tipoBD;
        /// <summary>
        /// Read and saved with the other settings, but InicializaConexaoBanco chooses the provider
        /// from TipoBD, not from this value.
        /// </summary>
        private string dLL;
        private string host;
        private string database;
        private string usuario;
        private string senha;

        public int TipoBD
        {
            get { return tipoBD; }
            set { tipoBD = value; }
        }

        public string DLL
        {
            get { return dLL; }
            set { dLL = value; }
        }

        public string Host
        {
            get { return host; }
            set { host = value; }
        }

        public string Database
        {
            get { return database; }
            set { database = value; }
        }

        public string Usuario
        {
            get { return usuario; }
            set { usuario = value; }
        }

        public string Senha
        {
            get { return senha; }
            set { senha = value; }
        }
    }
}
