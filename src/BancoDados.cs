using System;
using System.Data.Common;
using System.Data.OracleClient;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using FirebirdSql.Data.FirebirdClient;

namespace MDFe.Evmeria
{
    /// <summary>
    /// Holds the single static connection shared by all of Evmeria. Each Conecta closes the previous
    /// one and replaces it.
    /// </summary>
    public class BancoDados
    {
        //Interage com a base de dados
        private static DbProviderFactory fabrica = null;
        /// <summary>
        /// Null until the first Conecta; if Open throws, it still holds the connection object just
        /// created, left unopened.
        /// </summary>
        private static DbConnection conexao = null;

        public static DbProviderFactory Fabrica
        {
            get { return BancoDados.fabrica; }
            set { BancoDados.fabrica = value; }
        }

        public static DbConnection Conexao
        {
            get { return BancoDados.conexao; }
            set { BancoDados.conexao = value; }
        }

        /// <summary>
        /// Only the first character of tipo picks the provider, and the match is case-sensitive:
        /// "SQL" and "S" both give SQL Server, while "s" matches no case. A null or empty tipo
        /// throws before any connection is made.
        /// </summary>
        public static void Conecta(string tipo, string host, string banco, string usuario, string senha, StreamWriter log)
        {
            if (log != null)
            {
                lock (log)
                {
                    log.WriteLine("Conectando ao banco de dados {0} host={1} banco={2} usuario={3}", tipo, host, banco, usuario);
                }
            }
            // Limpa a fabrica e inicializa a conexao da aplicacao
            Fabrica = null;
            // The old connection is closed before it is replaced; closing an already closed
            // DbConnection is allowed, so a second Conecta after a failed one still gets past this
            // point.
            if (Conexao != null)
                Conexao.Close();
            string tdllpath = "?";
            string cs = "?";
            switch (tipo[0])
            {
                case 'S':
                    tdllpath = "System.Data.SqlClient";
                    // MultipleActiveResultSets=true lets more than one data reader stay open on
                    // this single shared connection.
                    cs = string.Format("Data Source={0};Initial Catalog={1};User Id={2};Password={3};MultipleActiveResultSets=true", host, banco, usuario, senha);
                    Conexao = new SqlConnection(cs);
                    break;
                case 'F':
                    // Firebird and Oracle ignore host: banco alone becomes the Database or the
                    // Data Source.
                    cs = string.Format("Database={0};User={1};Password={2}", banco, usuario, senha);
                    Conexao = new FbConnection(cs);
                    break;
                case 'O':
                    cs = string.Format("Data Source={0};User Id={1};Password={2};", banco, usuario, senha);
                    // A failure here is logged and then passed on to the caller.
                    try
                    {
                        Conexao = new OracleConnection(cs);
                    }
                    catch (Exception ex)
                    {
                        if (log != null)
                        {
                            log.WriteLine("Exception Conn.Open() Resumido: " + ex.Message);
                        }
                        if (log != null)
                        {
                            log.WriteLine("Exception Conn.Open() Completo: " + ex.StackTrace);
                        }
                        throw;
                    }
                    break;
                case 'I':
                    string informixdir;
                    informixdir = Environment.GetEnvironmentVariable("INFORMIXDIR");
                    // When INFORMIXDIR is unset, the first of these four folders that exists is
                    // used, checked in this order.
                    if (informixdir == null)
                    {
                        if (Directory.Exists(@"C:\IBM\INFORMIX\Client-SDK"))
                        {
                            informixdir = @"C:\IBM\INFORMIX\Client-SDK";
                        }                                                        
                        else if (Directory.Exists(@"C:\IBM\INFORMIX"))
                        {
                            informixdir = @"C:\IBM\INFORMIX";
                        }
                        else if (Directory.Exists(@"C:\Arquivos de programas\IBM\Informix\Client-SDK"))
                        {
                            informixdir = @"C:\Arquivos de programas\IBM\Informix\Client-SDK";
                        }
                        else if (Directory.Exists(@"C:\Program Files\IBM\Informix\Client-SDK"))
                        {
                            informixdir = @"C:\Program Files\IBM\Informix\Client-SDK";
                        }
                    }
                    if (informixdir == null)
                    { 
                        throw new System.Exception("Variavel INFORMIXDIR nao definida.\r\nVerifique se o SDK esta instalando em:\r\nC:\\IBM\\INFORMIX ou" +
                                                    "\r\nC:\\IBM\\INFORMIX\\Client-SDK ou" +
                                                    "\r\nC:\\Program Files\\IBM\\Informix\\Client-SDK ou" +
                                                    "\r\nC:\\Arquivos de programas\\IBM\\Informix\\Client-SDK");
                    }
                    // Setting the variable for the Process target affects only this process and
                    // child processes started afterwards, not the machine or user settings.
                    Environment.SetEnvironmentVariable("INFORMIXDIR", informixdir, EnvironmentVariableTarget.Process);
                    try
                    {
                        string path;
                        path = Environment.GetEnvironmentVariable("PATH");
                        // The bin folder is appended only when PATH doesn't hold it yet.
                        if (!path.Contains(informixdir + "\\bin"))
                            Environment.SetEnvironmentVariable("PATH", path + ";" + informixdir + "\\bin", EnvironmentVariableTarget.Process);
                    }
                    catch (System.Exception e)
                    {
                        // A failure here, such as a missing PATH, is only written to the console,
                        // and the connection attempt goes on.
                        System.Console.WriteLine(e.Message);
                    }


                    // tdllpath is the provider's invariant name; GetFactory throws when no
                    // provider is registered under it, so the Informix client must be installed
                    // and registered for this branch to work.
                    tdllpath = "IBM.Data.Informix";
                    cs = string.Format("Server={0};Database={1};Client_Locale=en_us.8859-1;User Id={2};Password={3}", host, banco, usuario, senha);
                    // The Informix connection comes from the provider registered under tdllpath.
                    Fabrica = DbProviderFactories.GetFactory(tdllpath);
                    Conexao = Fabrica.CreateConnection();
                    // CreateConnection returns a connection without a connection string, so the
                    // string is set here before Open.
                    Conexao.ConnectionString = cs;
                    break;
            }
            // For any unknown letter, no new connection object is assigned, so this opens
            // whatever Conexao already held, or throws if it is null.
            Conexao.Open();
            // The success line is written only when Open returned without throwing.
            if (log != null)
            {
                lock (log)
                {
                    log.WriteLine("conexao OK");
                }
            }
            return;
        }
    }
}
