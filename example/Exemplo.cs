/*
 * Runs one public call of either Evmeria or Spress from the command line and prints its result.
 * The first argument picks the class, and the object is held as dynamic, so both classes answer to
 * the same method names, which are bound at run time. The second argument picks the call, and any
 * further arguments are passed to it in order. Bad usage and unknown commands return 1; every
 * handled command returns 0.
 */
using System;
using MDFe.Evmeria;

/// <summary>
/// Runs one public call of Evmeria or Spress by hand and prints what it returns.
/// Uso: Exemplo &lt;evmeria|spress&gt; &lt;comando&gt; [args]
/// </summary>
class Exemplo
{
    [STAThread]
    static int Main(string[] args)
    {
        if (args.Length < 2 || (args[0] != "evmeria" && args[0] != "spress"))
        {
            Console.Error.WriteLine("Uso: Exemplo <evmeria|spress> <comando> [args]\n" +
                "comandos: le; grava TipoBD DLL Host Database Usuario Senha; parametriza; conexao;\n" +
                "  municipios UF; series CNPJ; emitente CNPJ razaoSocial;\n" +
                "  nfe CNPJ Serie NroIni NroFin DataEmisIni DataEmisFin; acerta");
            return 1;
        }
        // The cast to object gives the conditional operator a common type for the two classes;
        // dynamic then binds each call by name when it runs, so a method missing on one class
        // fails only when that command is used.
        dynamic classe = args[0] == "evmeria" ? (object)new Evmeria() : new Spress();
        DadosConexao Dados;

        switch (args[1])
        {
            case "le":
                Dados = classe.LeDadosConexao();
                Console.WriteLine("TipoBD={0}\nDLL={1}\nHost={2}\nDatabase={3}\nUsuario={4}\nSenha={5}",
                    Dados.TipoBD, Dados.DLL, Dados.Host, Dados.Database, Dados.Usuario, Dados.Senha);
                break;
            case "grava":
                Dados = new DadosConexao();
                // grava needs all six values after the command, in this order, and TipoBD must
                // parse as an int or int.Parse throws.
                Dados.TipoBD = int.Parse(args[2]);
                Dados.DLL = args[3];
                Dados.Host = args[4];
                Dados.Database = args[5];
                Dados.Usuario = args[6];
                Dados.Senha = args[7];
                classe.GravaDadosConexao(Dados);
                break;
            case "parametriza":
                classe.Parametriza();
                break;
            case "conexao":
                Console.WriteLine(classe.ConexaoValida());
                break;
            case "municipios":
                // The cast binds the string overload of WriteLine at compile time instead of
                // leaving the choice to the runtime binder.
                Console.WriteLine((string)classe.SelecionaMunicipiosUF(args[2]));
                break;
            case "series":
                Console.WriteLine((string)classe.SelecionaSeries(args[2]));
                break;
            case "emitente":
                Console.WriteLine((string)classe.SelecionaDadosEmitente(args[2], args[3]));
                break;
            case "nfe":
                Console.WriteLine((string)classe.SelecionaNFe(args[2], args[3], int.Parse(args[4]), int.Parse(args[5]), args[6], args[7]));
                break;
            case "acerta":
                Dados = classe.LeDadosConexao();
                // Opens the shared BancoDados connection with the settings just read, using the
                // same "F" call the Spress tests use for their Firebird database, because
                // AcertaCasasDecimais takes no connection details; TipoBD and DLL are not passed.
                BancoDados.Conecta("F", Dados.Host, Dados.Database, Dados.Usuario, Dados.Senha, null);
                classe.AcertaCasasDecimais();
                // Closed here because the connection is a static shared by the other callers.
                BancoDados.Conexao.Close();
                break;
            default:
                Console.Error.WriteLine("Comando desconhecido: " + args[1]);
                return 1;
        }
        return 0;
    }
}
