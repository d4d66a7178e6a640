/*
 * Drives the modal Parametros dialog through Janelas.Executa. One test reads the fields shown,
 * edits Host, clicks Gravar and reads the file back through Spress. The other edits and cancels,
 * and expects the file to be unchanged. The constructor resets the INI before each test.
 */
using System.Windows.Forms;
using MDFe.Evmeria;
using Xunit;

public class ParametrosTests
{
    public ParametrosTests()
    {
        Janelas.GravaIni(4, "servidor", "base", "usuario", "senha");
    }

    [Fact]
    public void Parametriza_mostra_o_arquivo_e_grava_o_que_foi_editado()
    {
        string[] mostrados = null;

        Janelas.Executa(() => new Evmeria().Parametriza(), janela =>
        {
            Assert.IsType<Parametros>(janela);
            // The NumericUpDown reports its value through Text, so TipoBD is compared as the
            // string "4".
            mostrados = new[] { "numTipoBD", "txtHost", "txtDatabase", "txtUsuario", "txtSenha" };
            for (int i = 0; i < mostrados.Length; i++)
                mostrados[i] = janela.Controls.Find(mostrados[i], false)[0].Text;
            // Only Host is edited, so TipoBD and Senha must come back unchanged after Gravar.
            janela.Controls.Find("txtHost", false)[0].Text = "novo";
            ((Button)janela.Controls.Find("btnGravar", false)[0]).PerformClick();
        });

        Assert.Equal(new[] { "4", "servidor", "base", "usuario", "senha" }, mostrados);
        DadosConexao Dados = new Spress().LeDadosConexao();
        Assert.Equal("novo", Dados.Host);
        Assert.Equal(4, Dados.TipoBD);
        Assert.Equal("senha", Dados.Senha);
    }

    [Fact]
    public void Cancelar_fecha_sem_gravar()
    {
        Janelas.Executa(() => new Spress().Parametriza(), janela =>
        {
            janela.Controls.Find("txtHost", false)[0].Text = "novo";
            ((Button)janela.Controls.Find("btnCancelar", false)[0]).PerformClick();
        });

        Assert.Equal("servidor", new Evmeria().LeDadosConexao().Host);
    }
}
