using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using MDFe.Evmeria;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Test helpers: answers the modal windows that the library opens, and sets the INI file.
/// </summary>
static class Janelas
{
    /// <summary>
    /// Runs acao while a Windows Forms timer hands each window it opens (a message box or the
    /// Parametros dialog) to responde, which must close it.
    /// </summary>
    public static void Executa(Action acao, Action<Form> responde)
    {
        var vistas = new HashSet<Form>();
        using (var timer = new Timer { Interval = 100 })
        {
            timer.Tick += (s, e) =>
            {
                foreach (Form janela in Application.OpenForms.Cast<Form>().ToList())
                    if (janela.Visible && vistas.Add(janela))
                        responde(janela);
            };
            timer.Start();
            acao();
        }
    }

    /// <summary>
    /// Runs chamada, closing each message box it shows; checks that it returns esperado after
    /// showing exactly one box, and returns that box's text.
    /// </summary>
    public static string Mensagem<T>(Func<T> chamada, T esperado)
    {
        var textos = new List<string>();
        T resultado = default(T);
        Executa(() => resultado = chamada(), janela =>
        {
            textos.Add((string)janela.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(janela));
            janela.Close();
        });
        Assert.Equal(esperado, resultado);
        return Assert.Single(textos);
    }

    public static void GravaIni(int tipoBD, string host, string database, string usuario, string senha)
    {
        new Evmeria().GravaDadosConexao(new DadosConexao { TipoBD = tipoBD, DLL = "", Host = host, Database = database, Usuario = usuario, Senha = senha });
    }

    /// <summary>The child elements named elemento of each item of the XML.</summary>
    public static List<string> Valores(string xml, string elemento)
    {
        Assert.NotNull(xml);
        return XDocument.Parse(xml).Root.Elements().Select(item => (string)item.Element(elemento)).ToList();
    }
}
