/*
 * Serves data lookups, each returned as an XML string built from database rows. Every Seleciona
 * method and ConexaoValida follows one pattern: show the wait cursor, read the connection settings
 * from the INI file, open the shared BancoDados connection, run a query, map each row into a list
 * of Dados objects, serialize that list with XmlSerializer under a fixed root element, then close
 * the connection and restore the cursor. Failures are shown to the user in a message box and
 * turned into a null or false return instead of an exception. The tipoBD field, set during each
 * connection, decides the parameter prefix and the date syntax, so queries must be built only
 * after InicializaConexaoBanco has run. AcertaCasasDecimais stands apart: it uses an already open
 * Firebird connection to give four numeric columns decimal places.
 */
using System;
using System.IO;
using System.Xml;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace MDFe.Evmeria
{
    public class Evmeria
    {
       /// <summary>
       /// Provider letter passed to BancoDados.Conecta: "O" for TipoBD 3 and "S" for 4. It keeps
       /// its last value between calls and stays null until some call has read a 3 or a 4; while it
       /// is null, Conecta fails on tipo[0] and the error is shown as a connection failure.
       /// </summary>
       private string tipoBD;
       /// <summary>
       /// Reads every setting from the CONFIGURACAO section of MDF-e.ini in a fixed folder. A
       /// missing key falls back to 0 for TipoBD and to an empty string for the rest, so an absent
       /// file yields an empty Host and InicializaConexaoBanco stops there.
       /// </summary>
       public DadosConexao LeDadosConexao()
        {
            IniFile ArqIni = new IniFile(@"C:\Beltaro Sistemas\MDFe", @"MDF-e.ini");
            DadosConexao Dados = new DadosConexao();

            Dados.TipoBD = ArqIni.IniReadInt("CONFIGURACAO", "TipoBD", 0);
            Dados.DLL = ArqIni.IniReadString("CONFIGURACAO", "DLL", "");
            Dados.Host = ArqIni.IniReadString("CONFIGURACAO", "Host", "");
            Dados.Database = ArqIni.IniReadString("CONFIGURACAO", "Database", "");
            Dados.Usuario = ArqIni.IniReadString("CONFIGURACAO", "Usuario", "");
            Dados.Senha = ArqIni.IniReadString("CONFIGURACAO", "Senha", "");

            return Dados;
        }

        /// <summary>
        /// Writes the same six keys that LeDadosConexao reads, to the same file, so what is saved
        /// here is what the next connection uses; TipoBD is stored as decimal text.
        /// </summary>
        public void GravaDadosConexao(DadosConexao Dados)
        {
            IniFile ArqIni = new IniFile(@"C:\Beltaro Sistemas\MDFe", @"MDF-e.ini");

            ArqIni.IniWriteInt("CONFIGURACAO", "TipoBD", Dados.TipoBD);
            ArqIni.IniWriteString("CONFIGURACAO", "DLL", Dados.DLL);
            ArqIni.IniWriteString("CONFIGURACAO", "Host", Dados.Host);
            ArqIni.IniWriteString("CONFIGURACAO", "Database", Dados.Database);
            ArqIni.IniWriteString("CONFIGURACAO", "Usuario", Dados.Usuario);
            ArqIni.IniWriteString("CONFIGURACAO", "Senha", Dados.Senha);
        }

        /// <summary>
        /// Reloads the INI settings on every call, so a change saved by GravaDadosConexao takes
        /// effect at the next query without a restart.
        /// </summary>
        private Boolean InicializaConexaoBanco()
        {
            DadosConexao Dados = LeDadosConexao();

            if (Dados.TipoBD == 3)
            {
                tipoBD = "O";
            }
            
            
            if (Dados.TipoBD == 4)
            {
                tipoBD = "S";
            }
            
            // Host is the only setting checked; an empty database, user or password still goes on
            // to Conecta and fails there, if at all.
            if (Dados.Host == "")
            {
                MessageBox.Show("Dados de conexão inválidos ou não informados!");
                return false;
            }
            else
            {
                try
                {
                    
                    // No log writer is passed, so Conecta writes nothing. Any exception it throws,
                    // including one from Open, ends in FinalizaConexaoBanco, which closes the
                    // connection and shows the message.
                    BancoDados.Conecta(tipoBD, Dados.Host, Dados.Database, Dados.Usuario, Dados.Senha, null);
                    return true;
                }
                catch (Exception Ex)
                {
                    FinalizaConexaoBanco(Ex.ToString());
                    return false;
                }
            }
        }

        /// <summary>
        /// Closes the shared connection and, when Erro is not empty, shows it in a message box.
        /// Erro is normally an exception's ToString, so its stack trace is shown too. The exception
        /// is when one of three known error texts is found in it, case-insensitively; a short
        /// message in Portuguese then replaces it. Passing "" is the normal way to close after a
        /// successful query without showing anything.
        /// </summary>
        private void FinalizaConexaoBanco(string Erro)
        {
            if (BancoDados.Conexao != null)
            {
                BancoDados.Conexao.Close();
            }

            if (Erro != "")
            {
                if (Erro.ToLower().Contains("incorrect password or user"))
                {
                    Erro = "Usuário e/ou senha inválidos.";
                }
                else
                {
                    if (Erro.ToLower().Contains("database not found or no system permission"))
                    {
                        Erro = "Bando de dados inválido ou sem permissão de acesso.";
                    }
                    else
                    {
                        if (Erro.ToLower().Contains("is not listed as a dbserver name in sqlhosts"))
                        {
                            Erro = "Instância inválida (não registrada no 'sqlhosts').";
                        }
                    }
                }
                MessageBox.Show("Erro na conexão!\n\n" + Erro, "Atenção!", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, 0, false);
            }
        }

        /// <summary>
        /// Rejects only the empty string, with a message box; any other text, including null, is
        /// accepted without checking digits or length.
        /// </summary>
        private Boolean ValidaCNPJ(String CNPJ)
        {
            if (CNPJ == "")
            {
                MessageBox.Show("CNPJ inválido!", "Atenção!", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, 0, false);
                return false;
            }
            else
            {
                return true;
            }
        }

        private string AdicionaParametro(DbCommand cmd, string nome, object valor)
        {
            DbParameter parametro = cmd.CreateParameter();
            parametro.ParameterName = nome;
            parametro.Value = valor;
            cmd.Parameters.Add(parametro);
            return (tipoBD == "O" ? ":" : "@") + nome;
        }
        

        /// <summary>
        /// Returns true when a connection opens and a query on ger_revenda runs. count(*) always
        /// yields one row, so Read is true even when the table is empty. False comes only after a
        /// message box: for an empty Host, a failed connection or a failed query.
        /// </summary>
        public Boolean ConexaoValida()
        {
            // The wait cursor is set before any work and reset in finally, so it returns to normal
            // on every return path, including the early false.
            Cursor.Current = Cursors.WaitCursor;

            try
            {
                //inicializa conexão com o BD
                if (!InicializaConexaoBanco())
                {
                    return false;
                }

                //consulta ao banco de dados
                try
                {
                    DbCommand cmd = BancoDados.Conexao.CreateCommand();

                    cmd.Connection = BancoDados.Conexao;
                    cmd.CommandText = "select count(*) from ger_revenda";

                    DbDataReader dr;
                    dr = cmd.ExecuteReader();
                    Boolean exists = dr.Read();
                    dr.Close();

                    // The connection is closed before returning; this method and each Seleciona
                    // method open a fresh connection per call and close it on success or failure.
                    FinalizaConexaoBanco("");

                    return exists;

                }

                catch (Exception e)
                {
                    FinalizaConexaoBanco(e.ToString());
                    return false;
                }
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Shows the Parametros form modally; the call returns only when the form is closed.
        /// </summary>
        public void Parametriza()
        {
            Parametros tela = new Parametros();
            tela.ShowDialog();
        }

        /// <summary>
        /// Returns the municipalities of one UF as XML under a ListaMunicipios root, or null after
        /// a connection or query error has been shown. No matching rows gives XML with an empty
        /// root, not null.
        /// </summary>
        public string SelecionaMunicipiosUF(string UF)
        {
            List<DadosMunicipio> ListaMunicipios = new List<DadosMunicipio>();
            
            XmlDocument RetornoXML = new XmlDocument();

            Cursor.Current = Cursors.WaitCursor;

            try
            {
                //inicializa conexão com o BD
                if (!InicializaConexaoBanco())
                {
                    return null;
                }

                //consulta ao banco de dados
                try
                {
                    DbCommand cmd = BancoDados.Conexao.CreateCommand();
				
	                cmd.Connection = BancoDados.Conexao;
	                // DISTINCT applies to the whole selected row, so the parentheses around
	                // COD_MUNICIPIO do not limit it to that column; rows come sorted by name.
	                cmd.CommandText = "select distinct(COD_MUNICIPIO), MUNICIPIO from FAT_COD_MUNICIPIO " +
                                      " where UF = " + AdicionaParametro(cmd, "pUF", UF) + " " +
                                      " order by MUNICIPIO";
                                      
	                DbDataReader dr;
	                dr = cmd.ExecuteReader();
	                while (dr.Read())
	                {
                        DadosMunicipio ItemTabela = new DadosMunicipio();

                        // Convert.ToInt32 throws on a NULL code, which is caught below and
                        // reported like a query error.
                        ItemTabela.MunicipioCod = Convert.ToInt32(dr.GetValue(0));
                        ItemTabela.MunicipioDes = Convert.ToString(dr.GetValue(1));

                        ListaMunicipios.Add(ItemTabela);
	                }
	                dr.Close();

                    // The list is serialized to text, parsed into RetornoXML and returned as its
                    // InnerXml, so callers receive one string.
                    XmlSerializer xsSubmit = new XmlSerializer(typeof(List<DadosMunicipio>), new XmlRootAttribute("ListaMunicipios"));

                    using (var sww = new StringWriter())
                    {
                        xsSubmit.Serialize(sww, ListaMunicipios);
                        RetornoXML.LoadXml(sww.ToString());
                    }

                    FinalizaConexaoBanco("");
          
                    return RetornoXML.InnerXml;
                    
                }

                catch (Exception e)
                {
                    FinalizaConexaoBanco(e.ToString());
                    return null;
                }
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Returns the series of the forms in ger_formulario_capa that match the modelo_mdfe of the
        /// ger_revenda row with that CNPJ, as XML under ListaSeries, or null. The CNPJ check runs
        /// before the wait cursor is set and before any connection is opened.
        /// </summary>
        public string SelecionaSeries(string CNPJ)
        {
            List<DadosSerie> ListaSeries = new List<DadosSerie>();

            XmlDocument RetornoXML = new XmlDocument();

            if (ValidaCNPJ(CNPJ) == false) { return null; }

            Cursor.Current = Cursors.WaitCursor;

            try
            {
                //inicializa conexão com o BD
                if (!InicializaConexaoBanco())
                {
                    return null;
                }

                //consulta ao banco de dados
                try
                {
                    DbCommand cmd = BancoDados.Conexao.CreateCommand();

                    cmd.Connection = BancoDados.Conexao;
                    cmd.CommandText = "select f.serie, " +
                                      "       f.des_formulario " +
                                      "  from ger_formulario_capa f, " +
                                      "       ger_revenda r" +
                                      " where f.empresa = r.empresa" +
                                      "   and f.formulario = r.modelo_mdfe" +
                                      "   and r.CNPJ = " + AdicionaParametro(cmd, "pCNPJ", CNPJ);

                    DbDataReader dr;
                    dr = cmd.ExecuteReader();
                    int serieint;
                    while (dr.Read())
                    {
                        
                        // Only series whose text parses as an int are kept, and the original text
                        // is stored: "001" is kept as "001", while "A" or "" is skipped.
                        if(int.TryParse(dr.GetString(0), out serieint))
                        {
                            DadosSerie ItemTabela = new DadosSerie();

                            ItemTabela.SerieCod = dr.GetString(0);
                            ItemTabela.SerieDes = dr.GetString(1);

                            ListaSeries.Add(ItemTabela);
                        }

                    }
                    dr.Close();

                    XmlSerializer xsSubmit = new XmlSerializer(typeof(List<DadosSerie>), new XmlRootAttribute("ListaSeries"));

                    using (var sww = new StringWriter())
                    {
                        xsSubmit.Serialize(sww, ListaSeries);
                        RetornoXML.LoadXml(sww.ToString());
                    }

                    FinalizaConexaoBanco("");

                    return RetornoXML.InnerXml;

                }

                catch (Exception e)
                {
                    FinalizaConexaoBanco(e.ToString());
                    return null;
                }
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Returns the companies in ger_revenda as XML under a Lista root, filtered by exact CNPJ
        /// and by a case-insensitive part of the name. An empty argument drops its filter, so two
        /// empty arguments return every row.
        /// </summary>
        public string SelecionaDadosEmitente(string CNPJ, string razaoSocial)
        {
            List<DadosEmitente> ListaEmitente = new List<DadosEmitente>();

            XmlDocument RetornoXML = new XmlDocument();

            Cursor.Current = Cursors.WaitCursor;

            try
            {
                //inicializa conexão com o BD
                if (!InicializaConexaoBanco())
                {
                    return null;
                }

                //consulta ao banco de dados
                try
                {
                    DbCommand cmd = BancoDados.Conexao.CreateCommand();
                    
                    cmd.Connection = BancoDados.Conexao;
                   
                    // WHERE 1 = 1 lets each optional filter below be appended as "and ..."
                    // whichever filters are present. Both joins are LEFT, so a company without a
                    // matching customer or CEP still appears, with those columns NULL. Columns 3
                    // and 14 are empty placeholders and are not read below.
                    cmd.CommandText = "SELECT filial.CNPJ, " +
                                      "       filial.INSC_ESTADUAL, " +
                                      "       filial.RAZAO_SOCIAL, " +
                                      "       '' apelido, " +
                                      "       filial.TIPOVIA, " +
                                      "       filial.ENDERECO, " +
                                      "       filial.NRO_ENDERECO, " +
                                      "       filial.COMPLEMENTO, " +
                                      "       filial.BAIRRO, " +
                                      "       cp.COD_MUNICIPIO, " +
                                      "       filial.CIDADE, " +
                                      "       filial.CEP, " +
                                      "       cp.UF, " +
                                      "       munic.TELEFONE, " +
                                      "       '' email, " +
                                      "       munic.DDD_TELEFONE " +
                                      "  FROM ger_revenda filial" +
                                        "    LEFT JOIN fat_cliente munic ON munic.CLIENTE = filial.CLIENTE" +
                                      "    LEFT JOIN fat_cep cp ON filial.cep = cp.cep " +
                                      "  WHERE 1 = 1";
                    if (CNPJ != "")
                    {
                        cmd.CommandText = cmd.CommandText + "   and filial.CNPJ = " + AdicionaParametro(cmd, "pCNPJ", CNPJ.TrimEnd());
                    }
                    if (razaoSocial != "")
                    {
                        // The name is trimmed at the end, upper-cased and wrapped in %, so "abc "
                        // becomes "%ABC%" and matches those letters anywhere in the name.
                        cmd.CommandText = cmd.CommandText + "   and UPPER(filial.RAZAO_SOCIAL) like " + AdicionaParametro(cmd, "pRazaoSocial", "%" + razaoSocial.TrimEnd().ToUpper() + "%");
                    }

                    DbDataReader dr;
                    dr = cmd.ExecuteReader();
                    while (dr.Read())
                    {
                        DadosEmitente ItemTabela = new DadosEmitente();

                        // Convert.ToString turns a NULL column into an empty string, so missing
                        // address or phone fields become "" rather than failing.
                        ItemTabela.CNPJ = Convert.ToString(dr.GetValue(0));
                        ItemTabela.IE = Convert.ToString(dr.GetValue(1));
                        ItemTabela.Nome = Convert.ToString(dr.GetValue(2));
                        // Street type and street name are joined with one space; if both are NULL
                        // the result is a single space.
                        ItemTabela.Logradouro = Convert.ToString(dr.GetValue(4)) + " " + Convert.ToString(dr.GetValue(5));
                        ItemTabela.Numero = Convert.ToString(dr.GetValue(6));
                        ItemTabela.Complemento = Convert.ToString(dr.GetValue(7));
                        ItemTabela.Bairro = Convert.ToString(dr.GetValue(8));
                        string munic = Convert.ToString(dr.GetValue(9));
                        // COD_MUNICIPIO is NULL when the LEFT JOIN finds no fat_cep row for the
                        // CEP; the empty check then leaves MunicipioCod unset instead of failing
                        // in Convert.ToInt32.
                        if (munic.Trim() != "")
                            ItemTabela.MunicipioCod = Convert.ToInt32(munic);
                        ItemTabela.MunicipioDes = Convert.ToString(dr.GetValue(10));
                        ItemTabela.CEP = Convert.ToString(dr.GetValue(11));
                        ItemTabela.UF = Convert.ToString(dr.GetValue(12));
                        // Phone is formatted as "(DDD) number": area code 11 and number 5555 give
                        // "(11) 5555", and NULLs give "() ".
                        ItemTabela.Fone = "(" +  Convert.ToString(dr.GetValue(15)) + ") " + Convert.ToString(dr.GetValue(13));

                        ListaEmitente.Add(ItemTabela);
                    }
                    dr.Close();

                    XmlSerializer xsSubmit = new XmlSerializer(typeof(List<DadosEmitente>), new XmlRootAttribute("Lista"));

                    using (var sww = new StringWriter())
                    {
                        xsSubmit.Serialize(sww, ListaEmitente);
                        RetornoXML.LoadXml(sww.ToString());
                    }

                    FinalizaConexaoBanco("");

                    return RetornoXML.InnerXml;

                }

                catch (Exception e)
                {
                    FinalizaConexaoBanco(e.ToString());
                    return null;
                }
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Returns the rows of FAT_MOVIMENTO_CAPA that pass the fixed status conditions below, as
        /// XML under ListaNotas, or null. An empty CNPJ or Serie, a zero NroIni or NroFin, and a
        /// date whose text is blank once slashes are removed each drop their filter, so a masked
        /// empty date such as "  /  /    " counts as absent. Dates must be dd/MM/yyyy text.
        /// </summary>
        public string SelecionaNFe(string CNPJ, string Serie, int NroIni, int NroFin, string DataEmisIni, string DataEmisFin)
        {
            List<DadosNotasFiscais> ListaNFe = new List<DadosNotasFiscais>();

            XmlDocument RetornoXML = new XmlDocument();

            Cursor.Current = Cursors.WaitCursor;

            try
            {
                string dataemissao;
                string horaEmis;
                string dataEmis;

                //inicializa conexão com o BD
                if (!InicializaConexaoBanco())
                {
                    return null;
                }
                

                //consulta ao banco de dados
                try
                {
                    DbCommand cmd = BancoDados.Conexao.CreateCommand();
                    string DataInicialFinal;
                    string DataFinalFinal;
                    DataInicialFinal = "";
                    DataFinalFinal = "";
                    // SQL Server gets the date as dd-MM-yyyy text cast to datetime, cut from
                    // characters 0-1, 3-4 and 6-9 of the input. A date shorter than ten characters
                    // throws in Substring and is reported as a query error.
                    if (tipoBD == "S")
                    {
                        if (!DataEmisIni.Replace("/", "").Trim().Equals(""))
                        {
                            DataInicialFinal = "cast(" + AdicionaParametro(cmd, "pDataIni", DataEmisIni.Substring(0, 2) + "-" + DataEmisIni.Substring(3, 2) + "-" + DataEmisIni.Substring(6, 4)) + " as datetime)";
                        }
                        if (!DataEmisFin.Replace("/", "").Trim().Equals(""))
                        {
                            DataFinalFinal = "cast(" + AdicionaParametro(cmd, "pDataFin", DataEmisFin.Substring(0, 2) + "-" + DataEmisFin.Substring(3, 2) + "-" + DataEmisFin.Substring(6, 4)) + " as datetime)";
                        }
                    }
                    // Oracle gets the input text unchanged and parses it with to_date and a
                    // dd/MM/yyyy mask.
                    if (tipoBD == "O")
                    {
                        if (!DataEmisIni.Replace("/", "").Trim().Equals(""))
                        {
                            DataInicialFinal = "to_date(" + AdicionaParametro(cmd, "pDataIni", DataEmisIni) + ", 'dd/MM/yyyy')";
                        }
                        if (!DataEmisFin.Replace("/", "").Trim().Equals(""))
                        {
                            DataFinalFinal = "to_date(" + AdicionaParametro(cmd, "pDataFin", DataEmisFin) + ", 'dd/MM/yyyy')";
                        }
                    }
                    
                    cmd.Connection = BancoDados.Conexao;
                    // The SQL adds CPF and CNPJ as numbers, each NULL counting as 0, and
                    // DIGITOS_CGCCPF gives the width to pad back to: 14 for a company, 11 for a
                    // person, 0 when neither exists. An 11-digit CPF stored as 1234567890 is
                    // padded to "01234567890"; with neither CPF nor CNPJ the sum is 0 and the
                    // result is "0".
                    cmd.CommandText = " select CAPA.NFE_CHAVE_ACESSO, " +
	                                  "        CAPA.SERIE_NOTA_FISCAL, " +
                                      "        CAPA.NUMERO_NOTA_FISCAL, " + 
	                                  "        CAPA.DTA_PROCESSAMENTO, " +
                                      "        null canesahoremissao, " +
	                                  "        COALESCE(FPF.CPF,0) + COALESCE(CAST(FPJ.CGC AS NUMERIC(14)),0) CGCCPF, " +
	                                  "        (CAPA.TOT_NOTA_FISCAL - " +
	                                  "          coalesce(CAPA.VALDESCONTO,0) - " +
	                                  "         coalesce(CAPA.VALDESCONTO_MO,0) - " +
	                                  "         coalesce(CAPA.ICMS_DESONERADO,0) ) " +
	                                  "         TOT_NOTA_FISCAL, " +
                                      "        CASE WHEN FPJ.CGC IS NOT NULL THEN 14 WHEN FPF.CPF IS NOT NULL THEN 11 ELSE 0 END DIGITOS_CGCCPF " +
                                      " from FAT_MOVIMENTO_CAPA CAPA " +
	                                  "      inner join GER_REVENDA fil on (CAPA.EMPRESA = fil.EMPRESA) " +
                                      "                                and (CAPA.REVENDA = fil.REVENDA) " +
	                                  "      inner join FAT_CLIENTE cli on (CAPA.CLIENTE = cli.CLIENTE) " +
	                                  "      left outer join FAT_PESSOA_FISICA FPF on (CLI.CLIENTE = FPF.CLIENTE) " +
	                                  "      left outer join FAT_PESSOA_JURIDICA FPJ on (CLI.CLIENTE = FPJ.CLIENTE) " +
                                      " where CAPA.NFE_SITUACAO = 'A' " +
	                                  "   and CAPA.TIPO_NF = 'E' " +
	                                  "   and CAPA.NFE_PROTOCOLO_EMISSAO is not NULL " +
	                                  "   and CAPA.STATUS = 'F' ";
					
                    if(CNPJ != "")
                        cmd.CommandText = cmd.CommandText + "   and fil.CNPJ = " + AdicionaParametro(cmd, "pCNPJ", CNPJ);
					if(Serie != "")
                       cmd.CommandText = cmd.CommandText + "   and CAPA.SERIE_NOTA_FISCAL = " + AdicionaParametro(cmd, "pSerie", Serie);
					if(!DataEmisIni.Replace("/", "").Trim().Equals(""))
					    {
                              
                              // Dates filter on DTA_ENTRADA_SAIDA, while the emission shown in
                              // each row comes from DTA_PROCESSAMENTO.
                              cmd.CommandText = cmd.CommandText + "   and CAPA.DTA_ENTRADA_SAIDA >= " + DataInicialFinal;
                        }
					if(!DataEmisFin.Replace("/", "").Trim().Equals(""))
					    {

                            cmd.CommandText = cmd.CommandText + "   and CAPA.DTA_ENTRADA_SAIDA <= " + DataFinalFinal;
                        }
					// Number bounds are appended as integer literals rather than parameters; 0
					// means no bound on that side.
					if(NroIni != 0)
                        cmd.CommandText = cmd.CommandText + "   and CAPA.NUMERO_NOTA_FISCAL >= " + NroIni.ToString();
					if(NroFin != 0)
                        cmd.CommandText = cmd.CommandText + "   and CAPA.NUMERO_NOTA_FISCAL <= " + NroFin.ToString();
                    
                    DbDataReader dr;
                    dr = cmd.ExecuteReader();
                    while (dr.Read())
                    {
                        DadosNotasFiscais ItemTabela = new DadosNotasFiscais();
                        DateTime MyDateTime;
                        // DTA_PROCESSAMENTO is split into date and time parts and rejoined as
                        // dd/MM/yyyy HH:mm:ss.
                        MyDateTime = Convert.ToDateTime(dr.GetValue(3));
                       
                        dataEmis = string.Format("{0:dd/MM/yyyy}", MyDateTime);
                        horaEmis = string.Format("{0:HH:mm:ss}", MyDateTime);
                        dataemissao = dataEmis + " " + horaEmis;
                        ItemTabela.chNFe = dr.GetString(0);
                        ItemTabela.Serie = dr.GetString(1);
                        ItemTabela.Numero = Convert.ToInt32(dr.GetValue(2));
                        ItemTabela.emissao = dataemissao;
                        // The CPF or CNPJ was summed as a number, so its leading zeros are put back.
                        ItemTabela.cpf_cnpj_dest = Convert.ToString(dr.GetValue(5)).PadLeft(Convert.ToInt32(dr.GetValue(7)), '0');
                        // The total is already net of both discounts and of ICMS_DESONERADO,
                        // computed in the SQL, where a NULL discount counts as 0.
                        ItemTabela.valor = Convert.ToDecimal(dr.GetValue(6));

                        ListaNFe.Add(ItemTabela);
                    }
                    dr.Close();

                    XmlSerializer xsSubmit = new XmlSerializer(typeof(List<DadosNotasFiscais>), new XmlRootAttribute("ListaNotas"));

                    using (var sww = new StringWriter())
                    {
                        xsSubmit.Serialize(sww, ListaNFe);
                        RetornoXML.LoadXml(sww.ToString());
                    }

                    FinalizaConexaoBanco("");

                    return RetornoXML.InnerXml;

                }

                catch (Exception e)
                {
                    FinalizaConexaoBanco(e.ToString());
                    return null;
                }
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Gives four Firebird numeric columns decimal places when they were created with scale 0.
        /// It reads the system tables RDB$RELATION_FIELDS and RDB$FIELDS, so it only works on
        /// Firebird. It uses BancoDados.Conexao as it is, without opening it, so the caller must
        /// have connected first. A column that is not found leaves its table untouched.
        /// </summary>
        public void AcertaCasasDecimais()
        {
            DbCommand cmd = BancoDados.Conexao.CreateCommand();

            cmd.Connection = BancoDados.Conexao;

            cmd.CommandText = "select R.RDB$FIELD_NAME AS Nome_Campo, " +
                "        F.RDB$FIELD_PRECISION AS Precisao_Campo, " +
                "        F.RDB$FIELD_SCALE AS Escala_Campo " +
                " FROM RDB$RELATION_FIELDS R " +
                "    LEFT JOIN RDB$FIELDS F ON R.RDB$FIELD_SOURCE = F.RDB$FIELD_NAME " +
                " WHERE R.RDB$RELATION_NAME = 'MDFENFE' AND " +
                      " R.RDB$FIELD_NAME = 'VALOR'";

            DbDataReader dr;
            string comando;
            dr = cmd.ExecuteReader();
            if (dr.Read())
            {
                // Scale 0 means the column was created without decimals. Its values are copied
                // into a new column with decimals, which takes the old column's name once that is
                // dropped.
                if (dr.GetInt32(2) == 0)
                {
                    // The four steps must run in this order: the copy needs the new column, and
                    // the rename to the old name works only after the drop has freed that name.
                    // NUMERIC(13, 2) keeps two decimals for money values.
                    comando = "ALTER TABLE MDFENFE ADD VALOR_NOVO NUMERIC (13, 2)";
                    cmd.CommandText = comando;
                    cmd.ExecuteNonQuery();
                    comando = "UPDATE MDFENFE SET VALOR_NOVO = VALOR";
                    cmd.CommandText = comando;
                    cmd.ExecuteNonQuery();
                    comando = "ALTER TABLE MDFENFE drop VALOR";
                    cmd.CommandText = comando;
                    cmd.ExecuteNonQuery();
                    comando = "ALTER TABLE MDFENFE ALTER VALOR_NOVO TO VALOR";
                    cmd.CommandText = comando;
                    cmd.ExecuteNonQuery();
                }
            }
            // Each reader is closed before the same command is given the next catalog query.
            dr.Close();
            cmd.CommandText = "SELECT R.RDB$FIELD_NAME AS Nome_Campo, " +
                "                F.RDB$FIELD_PRECISION AS Precisao_Campo, " +
                "                F.RDB$FIELD_SCALE AS Escala_Campo " +
                "         FROM RDB$RELATION_FIELDS R " +
                "                  LEFT JOIN RDB$FIELDS F ON R.RDB$FIELD_SOURCE = F.RDB$FIELD_NAME " +
                "         WHERE R.RDB$RELATION_NAME = 'MDFE' AND " +
                      " R.RDB$FIELD_NAME = 'VCARGA'";
            dr = cmd.ExecuteReader();
            if (dr.Read())
            {
                if (dr.GetInt32(2) == 0)
                {
                    // VCARGA goes through the same add, copy, drop and rename sequence as VALOR.
                    comando = "ALTER TABLE MDFE ADD VCARGA_NOVO NUMERIC (13, 2)";
                    cmd.CommandText = comando;
                    cmd.ExecuteNonQuery();
                    comando = "UPDATE MDFE SET VCARGA_NOVO = VCARGA";
                    cmd.CommandText = comando;
                    cmd.ExecuteNonQuery();
                    comando = "ALTER TABLE MDFE drop VCARGA";
                    cmd.CommandText = comando;
                    cmd.ExecuteNonQuery();
                    comando = "ALTER TABLE MDFE ALTER VCARGA_NOVO TO VCARGA";
                    cmd.CommandText = comando;
                    cmd.ExecuteNonQuery();
                }
            }
            dr.Close();

            cmd.CommandText = "SELECT R.RDB$FIELD_NAME AS Nome_Campo, " +
                "        F.RDB$FIELD_PRECISION AS Precisao_Campo, " +
                "        F.RDB$FIELD_SCALE AS Escala_Campo " +
                " FROM RDB$RELATION_FIELDS R " +
                "    LEFT JOIN RDB$FIELDS F ON R.RDB$FIELD_SOURCE = F.RDB$FIELD_NAME " +
                " WHERE R.RDB$RELATION_NAME = 'MDFE' AND " +
                      " R.RDB$FIELD_NAME = 'QCARGA'";

            dr = cmd.ExecuteReader();
            if (dr.Read())
            {
                if (dr.GetInt32(2) == 0)
                {
                    // QCARGA uses NUMERIC(11, 4), with four decimals, unlike the money columns
                    // with two.
                    comando = "ALTER TABLE MDFE ADD QCARGA_NOVO NUMERIC (11, 4)";
                    cmd.CommandText = comando;
                    cmd.ExecuteNonQuery();
                    comando = "UPDATE MDFE SET QCARGA_NOVO = QCARGA";
                    cmd.CommandText = comando;
                    cmd.ExecuteNonQuery();
                    comando = "ALTER TABLE MDFE drop QCARGA";
                    cmd.CommandText = comando;
                    cmd.ExecuteNonQuery();
                    comando = "ALTER TABLE MDFE ALTER QCARGA_NOVO TO QCARGA";
                    cmd.CommandText = comando;
                    cmd.ExecuteNonQuery();
                }
            }
            dr.Close();
            cmd.CommandText = "SELECT  R.RDB$FIELD_NAME AS Nome_Campo, " +
                "        F.RDB$FIELD_PRECISION AS Precisao_Campo, " +
                "        F.RDB$FIELD_SCALE AS Escala_Campo " +
                "  FROM RDB$RELATION_FIELDS R " +
                "     LEFT JOIN RDB$FIELDS F ON R.RDB$FIELD_SOURCE = F.RDB$FIELD_NAME " +
                "     WHERE R.RDB$RELATION_NAME = 'MDFEVALEPED' AND " +
                "           R.RDB$FIELD_NAME = 'VVALEPED'";
            dr = cmd.ExecuteReader();
            if (dr.Read())
            {
                if (dr.GetInt32(2) == 0)
                {
                    // VVALEPED follows the same sequence with NUMERIC(13, 2).
                    comando = "ALTER TABLE MDFEVALEPED ADD VVALEPED_NOVO NUMERIC (13, 2)";
                    cmd.CommandText = comando;
                    cmd.ExecuteNonQuery();
                    comando = "UPDATE MDFEVALEPED SET VVALEPED_NOVO = VVALEPED";
                    cmd.CommandText = comando;
                    cmd.ExecuteNonQuery();
                    comando = "ALTER TABLE MDFEVALEPED drop VVALEPED";
                    cmd.CommandText = comando;
                    cmd.ExecuteNonQuery();
                    comando = "ALTER TABLE MDFEVALEPED ALTER VVALEPED_NOVO TO VVALEPED";
                    cmd.CommandText = comando;
                    cmd.ExecuteNonQuery();
                }
            }
            dr.Close();
        }

    }
}
