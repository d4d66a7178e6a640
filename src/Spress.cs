/*
 * Keeps database connection settings in an INI file under a fixed folder, and uses them to open
 * the shared connection held in BancoDados.Conexao before each query. Each public query method
 * follows the same path: show a wait cursor, open the connection, run SQL, map every row into a
 * Dados* object, serialize the list with XmlSerializer under a named root, close the connection
 * and return the XML text. On a failed open or any exception, FinalizaConexaoBanco closes the
 * connection, shows a message box and the method returns null (ConexaoValida returns false), and
 * the cursor is always restored in finally. Because BancoDados.Conexao is opened and closed inside
 * each call, AcertaCasasDecimais only works while one of these calls holds the connection open,
 * which is why SelecionaDadosEmitente calls it right after connecting.
 */
using System;
using System.Data.Common;
using System.Windows.Forms;
using System.Xml;
using System.IO;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace MDFe.Evmeria
{
	public class Spress
	{
		/// <summary>
		/// Reads six keys of section CONFIGURACAO into a new DadosConexao; a missing key takes the
		/// default passed here, 0 for TipoBD and "" for the text keys.
		/// </summary>
		public DadosConexao LeDadosConexao()
		{
			IniFile iniConfig = new IniFile(@"C:\Beltaro Sistemas\MDFe", @"MDF-e.ini");
			
			DadosConexao retDados = new DadosConexao();
			
			retDados.TipoBD = iniConfig.IniReadInt("CONFIGURACAO","TipoBD",0);
			retDados.DLL = iniConfig.IniReadString("CONFIGURACAO","DLL","");
			retDados.Host = iniConfig.IniReadString("CONFIGURACAO","Host","");
			retDados.Database = iniConfig.IniReadString("CONFIGURACAO","Database","");
			retDados.Usuario = iniConfig.IniReadString("CONFIGURACAO","Usuario","");
			retDados.Senha = iniConfig.IniReadString("CONFIGURACAO","Senha","");

			return retDados;
		}
		
		/// <summary>
		/// Writes the same six keys, in the same section and file, that LeDadosConexao reads.
		/// </summary>
		public void GravaDadosConexao(DadosConexao Dados)
		{
			IniFile iniConfig = new IniFile(@"C:\Beltaro Sistemas\MDFe", "MDF-e.ini");
			
			iniConfig.IniWriteInt("CONFIGURACAO", "TipoBD", Dados.TipoBD);
			iniConfig.IniWriteString("CONFIGURACAO", "DLL", Dados.DLL);
			iniConfig.IniWriteString("CONFIGURACAO", "Host", Dados.Host);
			iniConfig.IniWriteString("CONFIGURACAO", "Database", Dados.Database);
			iniConfig.IniWriteString("CONFIGURACAO", "Usuario", Dados.Usuario);
			iniConfig.IniWriteString("CONFIGURACAO", "Senha", Dados.Senha);
		}
		
		#region Banco de Dados
		/// <summary>
		/// Opens BancoDados with the stored settings. An empty Host is the one setting checked
		/// before connecting: it shows a message and returns false without any attempt to connect.
		/// </summary>
		private bool InicializaConexaoBanco()
		{
			DadosConexao dados = LeDadosConexao();
			
			if (dados.Host == "")
			{
				MessageBox.Show("Dados de conexão inválidos ou não informados!");
				return false;
			}

			try
			{
				// The first argument "F" is passed as it stands. Any exception from the connect
				// lands in the catch below, which closes whatever was opened, shows the error and
				// reports false.
				BancoDados.Conecta(
					"F",
					dados.Host,
					dados.Database,
					dados.Usuario,
					dados.Senha,
					null);

				return true;
			}
		    catch(Exception er)
		    {
		    	FinalizaConexaoBanco(er.ToString());
		        return false;
		    }
		}
		
		/// <summary>
		/// Closes the shared connection if one exists. An empty Erro means a normal close with no
		/// message, which is how every successful query ends; any other text is shown to the user.
		/// </summary>
		private void FinalizaConexaoBanco(string Erro)
		{
			if(BancoDados.Conexao != null)
			{
				BancoDados.Conexao.Close();
			}
			
			if(Erro != "")
			{
				// The exception text is lowered before matching, so the case does not matter, and
				// the first matching phrase wins. For example, a text containing "Incorrect
				// password or user" is replaced by "Usuário e/ou senha inválidos.", and a text
				// matching none of the three phrases is shown in full, stack trace included.
				if(Erro.ToLower().Contains("incorrect password or user"))
				{
					Erro = "Usuário e/ou senha inválidos.";
				}
				else if(Erro.ToLower().Contains("database not found or no system permission"))
				{
					Erro = "Bando de dados inválido ou sem permissão de acesso.";
				}
				else if(Erro.ToLower().Contains("is not listed as a dbserver name in sqlhosts"))
				{
					Erro = "Instância inválida (não registrada no 'sqlhosts').";
				}
				
				// This overload passes 0 as MessageBoxOptions and no Help button.
				MessageBox.Show(
					"Erro na conexão!\n\n" + Erro,
					"Atenção!", MessageBoxButtons.OK, MessageBoxIcon.Hand,
					MessageBoxDefaultButton.Button1,
					0,false);
			}
		}
		
		/// <summary>
		/// Creates a provider-specific parameter on the command. A null value becomes DBNull.Value,
		/// so the database receives SQL NULL instead of a missing value.
		/// </summary>
		private static void AdicionaParametro(DbCommand cmd, string nome, object valor)
		{
			DbParameter param = cmd.CreateParameter();
			param.ParameterName = nome;
			param.Value = valor ?? DBNull.Value;
			cmd.Parameters.Add(param);
		}
		
		/// <summary>
		/// Keeps only the ASCII digits 0-9, so "12.345.678/0001-90" becomes "12345678000190". Null
		/// returns "", and so does text with no digits at all.
		/// </summary>
		private static string SomenteDigitos(string valor)
		{
			if(valor == null)
				return "";
			
			string ret = "";
			foreach(char c in valor)
			{
				if(c >= '0' && c <= '9')
					ret += c;
			}
			return ret;
		}
		#endregion
		
		#region Métodos
		/// <summary>
		/// Only the exact empty string is rejected, with a message. Null is not equal to "" and so
		/// returns true, as does any non-empty text, digits or not.
		/// </summary>
		private bool ValidaCNPJ(string CNPJ)
		{
			if(CNPJ == "")
			{
				MessageBox.Show(					
					"CNPJ inválido!",
					"Atenção!", MessageBoxButtons.OK, MessageBoxIcon.Hand,
					MessageBoxDefaultButton.Button1,
					0,false);
					
				return false;
			}
			else
			{
				return true;
			}
		}
		
		#region Pública
		/// <summary>
		/// Returns true when the connection opens and a count over tglfilial runs. Since count(*)
		/// always yields one row, Read is true whenever the query succeeds. A failed open, or an
		/// exception such as a missing table, gives false.
		/// </summary>
		public bool ConexaoValida()
		{			
			// The wait cursor is reset in finally, so it is restored on the early return as well.
			Cursor.Current = Cursors.WaitCursor;
			
			try
			{
				if (!InicializaConexaoBanco()) // inicio abertura banco
					return false;
				try
				{
		            DbCommand cmdAux = BancoDados.Conexao.CreateCommand();
		
		            cmdAux.Connection = BancoDados.Conexao;
		          
			        cmdAux.CommandText = "select count(*) from tglfilial";
		            DbDataReader drAux = cmdAux.ExecuteReader();
		            bool retorno = drAux.Read();
		            drAux.Close();
		            
		            FinalizaConexaoBanco("");
		            return retorno;
				}
		        catch(Exception er)
		        {
		        	FinalizaConexaoBanco(er.ToString());
		            return false; 
		        }
			}
			finally
			{
				Cursor.Current = Cursors.Default;
			}
		}

		public void Parametriza()
		{
			Parametros fParam = new Parametros();			
			fParam.ShowDialog();
		}
		
		/// <summary>
		/// Returns the municipalities whose estadocod equals UF, ordered by name, as XML with root
		/// ListaMunicipios. No matching rows still gives a root with no items. A failed open or an
		/// error gives null.
		/// </summary>
		public string SelecionaMunicipiosUF(string UF)
		{
			List<DadosMunicipio> li = new List<DadosMunicipio>();
			
			XmlDocument xml = new XmlDocument();
			
			Cursor.Current = Cursors.WaitCursor;
			
			try
			{
				if (!InicializaConexaoBanco()) // inicio abertura banco
					return null;
				try
				{
					DbCommand cmdAux = BancoDados.Conexao.CreateCommand();

		            cmdAux.Connection = BancoDados.Conexao;
		          
		            cmdAux.CommandText =
		            	" select mun.municicodibge, mun.municinom " +
		            	" from tglmunici mun " +
		            	" where mun.estadocod = @UF " +
		            	" order by mun.municinom";
		            // UF goes in as a parameter, so its text is never part of the SQL string.
		            AdicionaParametro(cmdAux, "@UF", UF);
		                  		
		            DbDataReader drAux = cmdAux.ExecuteReader();
		                        
		            while (drAux.Read())
		            {
		            	DadosMunicipio dados = new DadosMunicipio();
		            	
		                // A NULL in either column makes the typed getter throw, and the call then
		                // ends in the catch with null.
		                dados.MunicipioCod = drAux.GetInt32(0);
		                dados.MunicipioDes = drAux.GetString(1);
		                
		                li.Add(dados);
		            }
		            
		            drAux.Close();
		            
		            // The text produced by XmlSerializer is parsed again by XmlDocument, and
		            // InnerXml is what the caller receives. The same pattern ends every query
		            // method below.
		            XmlSerializer serializer = new XmlSerializer(typeof(List<DadosMunicipio>), new XmlRootAttribute("ListaMunicipios"));
            		using(StringWriter textWriter = new StringWriter()) 
            		{
                		serializer.Serialize(textWriter, li);
                		xml.LoadXml(textWriter.ToString());
            		}

		            FinalizaConexaoBanco("");
		            
		            return xml.InnerXml;
				}
		        catch(Exception er)
		        {
		        	FinalizaConexaoBanco(er.ToString());
		        	return null;
		        }
		    }
		    finally
		    {
		    	Cursor.Current = Cursors.Default;
		    }
				
		}
		
		/// <summary>
		/// The CNPJ check runs before the cursor change and the connection, so an empty CNPJ
		/// returns null without touching the database.
		/// </summary>
		public string SelecionaSeries(string CNPJ)
		{
			List<DadosSerie> li = new List<DadosSerie>();
			
			XmlDocument xml = new XmlDocument();
			
			if(!ValidaCNPJ(CNPJ)) // valida CNPJ
				return null;
			
			Cursor.Current = Cursors.WaitCursor;
			
			try
			{
				if (!InicializaConexaoBanco()) // inicio abertura banco
					return null;
				try
				{
					DbCommand cmdAux = BancoDados.Conexao.CreateCommand();

		            cmdAux.Connection = BancoDados.Conexao;
		          
		        	// Only the digits of CNPJ are written into the SQL, as a bare numeric literal.
		        	// If CNPJ has no digits, for example null or "abc", the text becomes
		        	// "filialnrocgc =  and", the database rejects it, and the catch returns null.
		        	cmdAux.CommandText =
		        		"select serienf.senfsacod, " +
		        		"       serienf.senfsades " +
		        		" from tnfsenfsa serienf " +
		        		" inner join tglfilial filial on " +
		        		" serienf.filialcod = filial.filialcod " +
		        		" where filial.filialnrocgc = " + SomenteDigitos(CNPJ) +
		        		" and serienf.senfsaidtnfelet = 'M' ";  // FIXO PARA M
		        	            
		            DbDataReader drAux = cmdAux.ExecuteReader();
		                        
		            while (drAux.Read())
		            {
		            	DadosSerie dados = new DadosSerie();
		            	
		                // Both series columns are read as strings, so SerieCod keeps any leading
		                // zeros the column holds.
		                dados.SerieCod = drAux.GetString(0);
		                dados.SerieDes = drAux.GetString(1);
		                
		                li.Add(dados);
		            }
		            
		            drAux.Close();
		            
		            XmlSerializer serializer = new XmlSerializer(typeof(List<DadosSerie>), new XmlRootAttribute("ListaSeries"));
            		using(StringWriter textWriter = new StringWriter()) 
            		{
                		serializer.Serialize(textWriter, li);
                		xml.LoadXml(textWriter.ToString());
            		}
		            
		            FinalizaConexaoBanco("");
		            
		            return xml.InnerXml;
				}
		        catch(Exception er)
		        {
		        	FinalizaConexaoBanco(er.ToString());
		        	return null;
		        }
		    }
		    finally
		    {
		    	Cursor.Current = Cursors.Default;
		    }
						
		}
		
		/// <summary>
		/// Looks up issuer data in ger_revenda, with optional filters on CNPJ and name. When both
		/// are "", every row is returned. The left joins keep a row even when no client, state or
		/// postal-code match exists.
		/// </summary>
		public string SelecionaDadosEmitente(string CNPJ, string razaoSocial)
		{
			List<DadosEmitente> li = new List<DadosEmitente>();
			
			XmlDocument xml = new XmlDocument();

			Cursor.Current = Cursors.WaitCursor;
			
			try
			{
				if (!InicializaConexaoBanco()) // inicio abertura banco
					return null;
				
				try
				{
					string munic;
					// Runs the column-scale adjustment on the connection opened above. An
					// exception from it ends the call in the catch below, so no issuer data is
					// returned in that case.
					AcertaCasasDecimais();

					DbCommand cmdAux = BancoDados.Conexao.CreateCommand();

		            cmdAux.Connection = BancoDados.Conexao;

		            cmdAux.CommandText =
		            	" select filial.CNPJ, " +
		            	"        filial.INSC_ESTADUAL, " +
		            	"        filial.RAZAO_SOCIAL, " +
		            	"        '' apelido, " +
		            	"        filial.TIPOVIA, " +
		            	"        filial.ENDERECO, " +
		            	"        filial.NRO_ENDERECO, " +
		            	"        filial.COMPLEMENTO, " +
		            	"        filial.BAIRRO, " +
		            	"        cp.COD_MUNICIPIO, " +
		            	"        filial.CIDADE, " +
		            	"        filial.CEP, " +
		            	"        est.COD_UF, " +
		            	"        filial.TELEFONE, " +
		            	"        '' email, " +
		            	"        filial.DDD_TELEFONE " +
		            	"   from ger_revenda filial " +
		            	"        left join fat_cliente munic on " +
		            	"               munic.CLIENTE = filial.CLIENTE " +
		            	"        left join ger_estado est on " +
		            	"               munic.UF = est.UF " +
		            	"        left join fat_cep cp on " +
		            	"               filial.cep = cp.cep " +
		            	"  where 1 = 1 ";
		            
		            // "where 1 = 1" in the base text lets each optional filter be appended with a
		            // leading "and", whichever of them is present.
		            if(CNPJ != "")
		            {
		            	cmdAux.CommandText +=
		            		"   and filial.CNPJ = @CNPJ";
		            	AdicionaParametro(cmdAux, "@CNPJ", SomenteDigitos(CNPJ));
		            }
		            
		            if(razaoSocial != "")
		            {
		            	cmdAux.CommandText +=
		            		"   and UPPER(filial.RAZAO_SOCIAL) like @RazaoSocial";
		            	// The name is trimmed on the right, upper-cased and wrapped in %, so "acme
		            	// " becomes "%ACME%". It matches anywhere in the upper-cased RAZAO_SOCIAL.
		            	// A null razaoSocial passes the != "" test and throws here, which ends in
		            	// the catch with null.
		            	AdicionaParametro(cmdAux, "@RazaoSocial", "%" + razaoSocial.TrimEnd().ToUpper() + "%");
		            }

		            DbDataReader drAux = cmdAux.ExecuteReader();
		
		            while (drAux.Read())
		            {
		            	DadosEmitente dados = new DadosEmitente();
		            	
		            	dados.CNPJ = drAux.GetString(0);
						dados.IE = drAux.GetString(1);
						dados.Nome = drAux.GetString(2);
						dados.Fantasia = drAux.GetString(3);
						// TIPOVIA and ENDERECO are joined with no separator between them.
						dados.Logradouro = drAux.GetString(4) + drAux.GetString(5);
						dados.Numero = drAux.GetString(6);
						dados.Complemento = drAux.GetString(7);
						dados.Bairro = drAux.GetString(8);

			            // Column 9 is first read as text. MunicipioCod is set only when that text
			            // is not blank, and otherwise keeps its default.
			            munic = drAux.GetString(9);
						if (munic.Trim() != "") dados.MunicipioCod = drAux.GetInt32(9);
						
						dados.MunicipioDes = drAux.GetString(10);
						dados.CEP = drAux.GetString(11);
						dados.UF = drAux.GetString(12);
						// The phone number is built as "(DDD) number" from columns 15 and 13, so
						// "11" and "33334444" give "(11) 33334444".
						dados.Fone = "(" + drAux.GetString(15) + ") " + drAux.GetString(13);
						dados.Email = drAux.GetString(14);
		                
		                li.Add(dados);
		            }
		            
		            drAux.Close();

		            
		            XmlSerializer serializer = new XmlSerializer(typeof(List<DadosEmitente>), new XmlRootAttribute("Lista"));
            		using(StringWriter textWriter = new StringWriter()) 
            		{
                		serializer.Serialize(textWriter, li);
                		xml.LoadXml(textWriter.ToString());
            		}

									
		            FinalizaConexaoBanco("");
		
		            return xml.InnerXml;             		
				}
		        catch(Exception er)
		        {
		        	FinalizaConexaoBanco(er.ToString());
		        	return null;
		        }
			}
			finally
			{
				Cursor.Current = Cursors.Default;	
			}
		}

		/// <summary>
		/// Lists invoices with fixed filters stanfecod 4, type 'PRO' and species 'NF'. Every
		/// optional filter is skipped when its argument is "" or 0, so with all of them empty every
		/// invoice that meets the fixed filters is returned.
		/// </summary>
		public string SelecionaNFe(string CNPJ, string Serie, int NroIni, int NroFin, string DataEmisIni, string DataEmisFin)
		{
			List<DadosNotasFiscais> li = new List<DadosNotasFiscais>();
			
			XmlDocument xml = new XmlDocument();	

			Cursor.Current = Cursors.WaitCursor;
			
			try
			{
				if (!InicializaConexaoBanco()) // inicio abertura banco
					return null;
				
				try
				{
					string dataEmis;
					string horaEmis;
					string obtemEmissao;
					
					DbCommand cmdAux = BancoDados.Conexao.CreateCommand();

		            cmdAux.Connection = BancoDados.Conexao;
		          
		            cmdAux.CommandText =
		            	" select canesa.canesacodacesso, " +
		            	"        canesa.senfsacod, " +
		            	"        canesa.canesanrocanfsa,  " +
		            	"        canesa.canesadatemissao,  " +
		            	"        canesa.canesahoremissao,  " +
		            	"        canesa.canesanrocgccpf,  " +
		            	"        canesa.canesavlrtotnota " +
		            	"  from tnecanesa canesa " +
		            	" inner join tglfilial fil on " +
		            	" canesa.filialcod = fil.filialcod " +
		            	" where canesa.stanfecod = 4 and " +
		            	"       canesa.canesaidttipnota = 'PRO' and " +
		            	"       canesa.espdoccod = 'NF' ";

		            // As in SelecionaSeries, only the digits of CNPJ go into the SQL as a numeric
		            // literal. The "\r\n" after each clause only separates the appended lines.
		            if(CNPJ != "") cmdAux.CommandText += "   and fil.filialnrocgc = " + SomenteDigitos(CNPJ) + " \r\n";
		            
		            if(Serie != "")
		            {
		            	cmdAux.CommandText += "   and canesa.senfsacod =  @Serie \r\n";
		            	AdicionaParametro(cmdAux, "@Serie", Serie);
		            }
		            
		            // The date is expected as dd/MM/yyyy. With the slashes removed, blank text,
		            // such as an empty mask "  /  /    ", means no lower bound.
		            if(DataEmisIni.Replace("/", "").Trim().Equals(""))
		            {
		            	// entrada vazia...
		            }
		            else
		            {
		            	// The year is taken from characters 6-9, the month from 3-4 and the day
		            	// from 0-1, giving yyyyMMdd, which is compared numerically with
		            	// canesadatemissao. Input shorter than 10 characters throws, and the catch
		            	// returns null.
		            	obtemEmissao = DataEmisIni.Substring(6,4) + DataEmisIni.Substring(3,2) + DataEmisIni.Substring(0,2);
		            	cmdAux.CommandText += "   and canesa.canesadatemissao >= " + SomenteDigitos(obtemEmissao) + " \r\n";
		            }
		            
		            if(DataEmisFin.Replace("/", "").Trim().Equals(""))
		            {
		            	// entrada vazia...
		            }
		            else
		            {
		            	obtemEmissao = DataEmisFin.Substring(6,4) + DataEmisFin.Substring(3,2) + DataEmisFin.Substring(0,2);
		            	cmdAux.CommandText += "   and canesa.canesadatemissao <= " + SomenteDigitos(obtemEmissao) + " \r\n";
		            }

                    
		            // The number is zero-padded to 10 characters and compared as a quoted string,
		            // so 123 becomes '0000000123'. Padding to one length makes text order agree
		            // with numeric order. 0 means no bound.
		            if(NroIni != 0) cmdAux.CommandText += "   and canesa.canesanrocanfsa >= '" + NroIni.ToString().PadLeft(10,'0') + "' \r\n";
		            
		            if(NroFin != 0) cmdAux.CommandText += "   and canesa.canesanrocanfsa <= '" + NroFin.ToString().PadLeft(10,'0') + "' \r\n";
		           
		            DbDataReader drAux = cmdAux.ExecuteReader();
		            while (drAux.Read())
		            {
		            	DadosNotasFiscais dados = new DadosNotasFiscais();

                        // The stored date is read as yyyyMMdd and rebuilt as dd/MM/yyyy.
                        dataEmis = drAux.GetString(3);
		            	dataEmis = dataEmis.Substring(6,2) + "/" + dataEmis.Substring(4,2) + "/" + dataEmis.Substring(0,4);
		            	
		            	horaEmis = drAux.GetString(4);
		            	// The stored time is split into four pairs joined by colons, so "12345678"
		            	// becomes "12:34:56:78". Fewer than 8 characters throws, and the catch
		            	// returns null.
		            	horaEmis = horaEmis.Substring(0,2) + ":" + horaEmis.Substring(2,2) + ":" + horaEmis.Substring(4,2) + ":" + horaEmis.Substring(6,2);
		            	
		            	dataEmis = dataEmis + " " + horaEmis;
		            	
		            	dados.chNFe               = drAux.GetString(0);
		                dados.Serie               = drAux.GetString(1);
                        dados.Numero              = drAux.GetInt32(2);
		                dados.emissao             = dataEmis;
		                dados.cpf_cnpj_dest       = drAux.GetString(5);
		                dados.valor               = drAux.GetDecimal(6);
		                
		                li.Add(dados);
		            }
		            
		            drAux.Close();
		            
		            XmlSerializer serializer = new XmlSerializer(typeof(List<DadosNotasFiscais>), new XmlRootAttribute("ListaNotas"));
		            using(StringWriter textWriter = new StringWriter()) 
            		{
                		serializer.Serialize(textWriter, li);
                		xml.LoadXml(textWriter.ToString());
            		}

		            FinalizaConexaoBanco("");
		
		            return xml.InnerXml;             		
				}
		        catch(Exception er)
		        {
		        	FinalizaConexaoBanco(er.ToString());
		        	return null;
		        }
			}
			finally
			{
				Cursor.Current = Cursors.Default;	
			}
		}

		/// <summary>
		/// For each of four columns, reads the column's scale (column 2) from the system tables
		/// RDB$RELATION_FIELDS and RDB$FIELDS. A scale of 0 means no decimals, and the column is
		/// then rebuilt as a NUMERIC with decimals. Once a column has a non-zero scale its check
		/// does nothing, so repeated calls are harmless. A column that is not found gives no row
		/// and is left alone. This method needs BancoDados.Conexao to be open already.
		/// </summary>
		public void AcertaCasasDecimais()
		{
			
			DbCommand cmdAux = BancoDados.Conexao.CreateCommand();
		
		    cmdAux.Connection = BancoDados.Conexao;

		    cmdAux.CommandText =
		        "select R.RDB$FIELD_NAME AS Nome_Campo, " +
                " F.RDB$FIELD_PRECISION AS Precisao_Campo, " +
                " F.RDB$FIELD_SCALE AS Escala_Campo " +
                " FROM RDB$RELATION_FIELDS R " +
                " LEFT JOIN RDB$FIELDS F ON R.RDB$FIELD_SOURCE = F.RDB$FIELD_NAME " +
                " WHERE R.RDB$RELATION_NAME = 'MDFENFE' AND " +
                " R.RDB$FIELD_NAME = 'VALOR'";

            string cmdAltera;

		    DbDataReader drAux = cmdAux.ExecuteReader();
		    if(drAux.Read())
		    {
		        // Add the new column, copy the values, drop the old column, then rename the new
		        // one; each step depends on the one before it.
		        if(drAux.GetInt32(2) == 0)
		        {
		            // The values are copied into a new column with decimals, which takes the old
		            // column's name once that is dropped, so no stored value is lost.
		            // NUMERIC(13,2) allows 11 integer digits and 2 decimals, so values up to
		            // 99999999999.99.
		            cmdAltera = "ALTER TABLE MDFENFE ADD VALOR_NOVO NUMERIC (13, 2)";
		            cmdAux.CommandText = cmdAltera;
		            cmdAux.ExecuteNonQuery();
		            cmdAltera = "UPDATE MDFENFE SET VALOR_NOVO = VALOR";
		            cmdAux.CommandText = cmdAltera;
		            cmdAux.ExecuteNonQuery();
		            cmdAltera = "ALTER TABLE MDFENFE drop VALOR";
		            
		            cmdAux.CommandText = cmdAltera;
		            cmdAux.ExecuteNonQuery();
		            cmdAltera = "ALTER TABLE MDFENFE ALTER VALOR_NOVO TO VALOR";
		            cmdAux.CommandText = cmdAltera;
		            cmdAux.ExecuteNonQuery();            
		        }
		    }
		    drAux.Close();
          
		    cmdAux.CommandText =
		        "SELECT  R.RDB$FIELD_NAME AS Nome_Campo, " +
		        " F.RDB$FIELD_PRECISION AS Precisao_Campo, " +
		        " F.RDB$FIELD_SCALE AS Escala_Campo " +
		        " FROM RDB$RELATION_FIELDS R " +
		        " LEFT JOIN RDB$FIELDS F ON R.RDB$FIELD_SOURCE = F.RDB$FIELD_NAME " +
		        " WHERE R.RDB$RELATION_NAME = 'MDFE' AND " +
		        " R.RDB$FIELD_NAME = 'VCARGA'";
		    // Same four steps for MDFE.VCARGA, rebuilt as NUMERIC(13,2).
		    drAux = cmdAux.ExecuteReader();

		    if (drAux.Read())
		    {
		        if (drAux.GetInt32(2) == 0)
		        {
		            cmdAltera = "ALTER TABLE MDFE ADD VCARGA_NOVO NUMERIC (13, 2)";
		            cmdAux.CommandText = cmdAltera;
		            cmdAux.ExecuteNonQuery();
		            cmdAltera = "UPDATE MDFE SET VCARGA_NOVO = VCARGA";
		            cmdAux.CommandText = cmdAltera;
		            cmdAux.ExecuteNonQuery();
		            cmdAltera = "ALTER TABLE MDFE drop VCARGA";

		            cmdAux.CommandText = cmdAltera;
		            cmdAux.ExecuteNonQuery();
		            cmdAltera = "ALTER TABLE MDFE ALTER VCARGA_NOVO TO VCARGA";
		            cmdAux.CommandText = cmdAltera;
		            cmdAux.ExecuteNonQuery();
		        }
		    }
		    drAux.Close();

		    cmdAux.CommandText =
		        "SELECT  R.RDB$FIELD_NAME AS Nome_Campo, " +
		        " F.RDB$FIELD_PRECISION AS Precisao_Campo, " +
		        " F.RDB$FIELD_SCALE AS Escala_Campo " +
		        " FROM RDB$RELATION_FIELDS R " +
		        " LEFT JOIN RDB$FIELDS F ON R.RDB$FIELD_SOURCE = F.RDB$FIELD_NAME " +
		        " WHERE R.RDB$RELATION_NAME = 'MDFE' AND " +
		        " R.RDB$FIELD_NAME = 'QCARGA'";
		    drAux = cmdAux.ExecuteReader();

		    if (drAux.Read())
		    {
		        if (drAux.GetInt32(2) == 0)
		        {
		            // NUMERIC(11,4) allows 7 integer digits and 4 decimals, so values up to
		            // 9999999.9999.
		            cmdAltera = "ALTER TABLE MDFE ADD QCARGA_NOVO NUMERIC (11, 4)";
		            cmdAux.CommandText = cmdAltera;
		            cmdAux.ExecuteNonQuery();
		            cmdAltera = "UPDATE MDFE SET QCARGA_NOVO = QCARGA";
		            cmdAux.CommandText = cmdAltera;
		            cmdAux.ExecuteNonQuery();
		            cmdAltera = "ALTER TABLE MDFE drop QCARGA";

		            cmdAux.CommandText = cmdAltera;
		            cmdAux.ExecuteNonQuery();
		            cmdAltera = "ALTER TABLE MDFE ALTER QCARGA_NOVO TO QCARGA";
		            cmdAux.CommandText = cmdAltera;
		            cmdAux.ExecuteNonQuery();
		        }
		    }
		    drAux.Close();

		    cmdAux.CommandText =
		        "SELECT  R.RDB$FIELD_NAME AS Nome_Campo," +
		        "         F.RDB$FIELD_PRECISION AS Precisao_Campo," +
		        "         F.RDB$FIELD_SCALE AS Escala_Campo" +
		        "  FROM RDB$RELATION_FIELDS R" +
		        "     LEFT JOIN RDB$FIELDS F ON R.RDB$FIELD_SOURCE = F.RDB$FIELD_NAME" +
		        "     WHERE R.RDB$RELATION_NAME = 'MDFEVALEPED' AND" +
		        "           R.RDB$FIELD_NAME = 'VVALEPED'";
		    // Same four steps for MDFEVALEPED.VVALEPED, rebuilt as NUMERIC(13,2).
		    drAux = cmdAux.ExecuteReader();

		    if (drAux.Read())
		    {
		        if (drAux.GetInt32(2) == 0)
		        {
		            cmdAltera = "ALTER TABLE MDFEVALEPED ADD VVALEPED_NOVO NUMERIC (13, 2)";
		            cmdAux.CommandText = cmdAltera;
		            cmdAux.ExecuteNonQuery();
		            cmdAltera = "UPDATE MDFEVALEPED SET VVALEPED_NOVO = VVALEPED";
		            cmdAux.CommandText = cmdAltera;
		            cmdAux.ExecuteNonQuery();
		            cmdAltera = "ALTER TABLE MDFEVALEPED drop VVALEPED";

		            cmdAux.CommandText = cmdAltera;
		            cmdAux.ExecuteNonQuery();
		            cmdAltera = "ALTER TABLE MDFEVALEPED ALTER VVALEPED_NOVO TO VVALEPED";
		            cmdAux.CommandText = cmdAltera;
		            cmdAux.ExecuteNonQuery();
		        }
		    }
		    drAux.Close();

		}					
		#endregion
		#endregion		
	}
}
