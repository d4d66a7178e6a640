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

    /// <summary>Runs acao, closing each message box it shows; returns their texts.</summary>
    public static List<string> Mensagens(Action acao)
    {
        var textos = new List<string>();
        Executa(acao, janela =>
        {
            textos.Add((string)janela.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(janela));
            janela.Close();
        });
        return textos;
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
