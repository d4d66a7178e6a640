/*
 * These xUnit tests call Evmeria against a live database. xUnit builds a new instance for each
 * test, so the constructor rewrites the shared INI file every time. Each test therefore starts
 * from working settings, even after another test saved a wrong password. Returned XML is checked
 * through Janelas.Valores, and error boxes through Janelas.Mensagem.
 */
using System.Linq;
using MDFe.Evmeria;
using Xunit;

public class EvmeriaTests
{
    /// <summary>
    /// The wrong-password check reuses this instance after rewriting the INI, so the test expects
    /// the settings to be read again on each call.
    /// </summary>
    Evmeria evmeria = new Evmeria();

    public EvmeriaTests()
    {
        Janelas.GravaIni(4, "127.0.0.1", "evmeria", "evmeria", "evmeria");
    }

    [Fact]
    public void ConexaoValida_e_erros_de_conexao()
    {
        Assert.True(evmeria.ConexaoValida());

        Janelas.GravaIni(4, "127.0.0.1", "evmeria", "evmeria", "errada");
        Assert.StartsWith("Erro na conexão!", Janelas.Mensagem(() => evmeria.ConexaoValida(), false));

        // With correct credentials but TipoBD 2, the connection must still fail and show the same
        // error box.
        Janelas.GravaIni(2, "127.0.0.1", "evmeria", "evmeria", "evmeria");
        Assert.StartsWith("Erro na conexão!", Janelas.Mensagem(() => new Evmeria().ConexaoValida(), false));
    }

    [Fact]
    public void SelecionaMunicipiosUF()
    {
        string xml = evmeria.SelecionaMunicipiosUF("SP");

        Assert.Equal(new[] { "3509502", "3550308" }, Janelas.Valores(xml, "MunicipioCod"));
        Assert.Equal(new[] { "CAMPINAS", "SAO PAULO" }, Janelas.Valores(xml, "MunicipioDes"));
    }

    [Fact]
    public void SelecionaSeries_so_as_numericas()
    {
        Assert.Equal(new[] { "1" }, Janelas.Valores(evmeria.SelecionaSeries("12345678000190"), "SerieCod"));

        // An empty CNPJ must return null after exactly one message box with this text.
        Assert.Equal("CNPJ inválido!", Janelas.Mensagem(() => evmeria.SelecionaSeries(""), (string)null));
    }

    [Fact]
    public void SelecionaDadosEmitente_por_CNPJ_e_por_nome()
    {
        string xml = evmeria.SelecionaDadosEmitente("12345678000190", "");
        Assert.Equal(new[] { "AUTO CENTER PAULISTA LTDA" }, Janelas.Valores(xml, "Nome"));
        Assert.Equal(new[] { "3550308" }, Janelas.Valores(xml, "MunicipioCod"));
        Assert.Equal(new[] { "(11) 33334444" }, Janelas.Valores(xml, "Fone"));

        // The lowercase name still finds the issuer, so the name search is expected to ignore
        // case.
        Assert.Equal(new[] { "98765432000110" }, Janelas.Valores(evmeria.SelecionaDadosEmitente("", "campinas"), "CNPJ"));
    }

    [Fact]
    public void SelecionaNFe_com_limites_de_numero_e_data()
    {
        // Zero number limits and an empty series leave only the date range as a filter. Results
        // are sorted as text, since order is not guaranteed, so 1399.50 comes before 800.25.
        string xml = evmeria.SelecionaNFe("12345678000190", "", 0, 0, "01/03/2024", "31/03/2024");
        Assert.Equal(new[] { "101", "102" }, Janelas.Valores(xml, "Numero").OrderBy(v => v));
        Assert.Equal(new[] { "05/03/2024 10:20:30", "20/03/2024 08:00:00" }, Janelas.Valores(xml, "emissao").OrderBy(v => v));
        Assert.Equal(new[] { "01222333000181", "01234567890" }, Janelas.Valores(xml, "cpf_cnpj_dest").OrderBy(v => v));
        Assert.Equal(new[] { "1399.50", "800.25" }, Janelas.Valores(xml, "valor").OrderBy(v => v));

        // Number limits 102 to 103 are inclusive, and empty dates put no bound on the date.
        xml = evmeria.SelecionaNFe("", "1", 102, 103, "", "");
        Assert.Equal(new[] { "102", "103" }, Janelas.Valores(xml, "Numero").OrderBy(v => v));
    }
}
