/*
 * Tests Spress against a Firebird database, and also runs Evmeria's AcertaCasasDecimais on that
 * connection. Executa opens the shared BancoDados connection, runs each command with ExecuteScalar
 * in order, and closes it. Escalas reads the declared scale of four numeric columns from the
 * system tables. ZeraEscalas rebuilds those columns with no decimals and a known value.
 * ConfereEscalas then expects the decimals restored and the value kept.
 */
using System.Collections.Generic;
using System.Linq;
using System.Data.Common;
using MDFe.Evmeria;
using Xunit;

public class SpressTests
{
    const string Banco = "localhost:/var/lib/firebird/3.0/data/spress.fdb";
    /// <summary>
    /// Each entry is TABLE.COLUMN, and the helpers split it on the dot to build their SQL.
    /// </summary>
    static readonly string[] Colunas = { "MDFENFE.VALOR", "MDFE.VCARGA", "MDFE.QCARGA", "MDFEVALEPED.VVALEPED" };
    Spress spress = new Spress();

    public SpressTests()
    {
        Janelas.GravaIni(0, "localhost", Banco, "spress", "spress");
    }

    static List<object> Executa(params string[] comandos)
    {
        var resultados = new List<object>();
        BancoDados.Conecta("F", "localhost", Banco, "spress", "spress", null);
        foreach (string comando in comandos)
        {
            DbCommand cmd = BancoDados.Conexao.CreateCommand();
            cmd.CommandText = comando;
            resultados.Add(cmd.ExecuteScalar());
        }
        BancoDados.Conexao.Close();
        return resultados;
    }

    static List<object> Escalas()
    {
        // Firebird stores scale as a negative number: -2 means two decimal places, and 0 means
        // none.
        return Executa(System.Array.ConvertAll(Colunas, c =>
            "select f.rdb$field_scale from rdb$relation_fields r join rdb$fields f on r.rdb$field_source = f.rdb$field_name" +
            " where r.rdb$relation_name = '" + c.Split('.')[0] + "' and r.rdb$field_name = '" + c.Split('.')[1] + "'"));
    }

    [Fact]
    public void ConexaoValida_e_erros_de_conexao()
    {
        Assert.True(spress.ConexaoValida());

        Janelas.GravaIni(0, "localhost", Banco, "spress", "errada");
        Assert.StartsWith("Erro na conexão!", Janelas.Mensagem(() => spress.ConexaoValida(), false));

        // An empty host must give the settings message, not the connection error.
        Janelas.GravaIni(0, "", Banco, "spress", "spress");
        Assert.Equal("Dados de conexão inválidos ou não informados!", Janelas.Mensagem(() => spress.ConexaoValida(), false));
    }

    [Fact]
    public void Conecta_Informix_sem_provedor_nao_reabre_a_conexao_anterior()
    {
        BancoDados.Conecta("F", "localhost", Banco, "spress", "spress", null);
        // A Firebird connection is opened first, so one already exists when the Informix attempt
        // is expected to throw ArgumentException.
        System.Environment.SetEnvironmentVariable("INFORMIXDIR", "/");

        Assert.Throws<System.ArgumentException>(() => BancoDados.Conecta("I", "localhost", "spress", "spress", "spress", null));
    }

    [Fact]
    public void SelecionaMunicipiosUF()
    {
        string xml = spress.SelecionaMunicipiosUF("SP");

        Assert.Equal(new[] { "3509502", "3550308" }, Janelas.Valores(xml, "MunicipioCod"));
        Assert.Equal(new[] { "CAMPINAS", "SAO PAULO" }, Janelas.Valores(xml, "MunicipioDes"));
    }

    [Fact]
    public void SelecionaSeries_so_as_de_MDFe_da_filial()
    {
        Assert.Equal(new[] { "1" }, Janelas.Valores(spress.SelecionaSeries("12.345.678/0001-90"), "SerieCod"));

        Assert.Equal("CNPJ inválido!", Janelas.Mensagem(() => spress.SelecionaSeries(""), (string)null));
    }

    /// <summary>Rebuilds the four columns without decimals, each holding 40.</summary>
    static void ZeraEscalas()
    {
        foreach (string c in Colunas)
        {
            string[] partes = c.Split('.');
            // Dropping and re-adding the column clears its data and its decimals, so setting 40
            // gives a known value to check afterward.
            Executa("alter table " + partes[0] + " drop " + partes[1], "alter table " + partes[0] + " add " + partes[1] + " numeric(13)",
                "update " + partes[0] + " set " + partes[1] + " = 40");
        }
        Assert.Equal(new object[] { (short)0, (short)0, (short)0, (short)0 }, Escalas());
    }

    /// <summary>Checks that the four columns have decimals and still hold 40.</summary>
    static void ConfereEscalas()
    {
        // QCARGA is expected back with four decimals and the other three with two.
        Assert.Equal(new object[] { (short)-2, (short)-2, (short)-4, (short)-2 }, Escalas());
        // Compared as decimal 40, so changing the scale must keep each stored value.
        Assert.Equal(new object[] { 40m, 40m, 40m, 40m }, Executa(System.Array.ConvertAll(Colunas, c => "select " + c.Split('.')[1] + " from " + c.Split('.')[0])));
    }

    [Fact]
    public void AcertaCasasDecimais_de_Evmeria_na_conexao_Firebird()
    {
        ZeraEscalas();

        BancoDados.Conecta("F", "localhost", Banco, "spress", "spress", null);
        new Evmeria().AcertaCasasDecimais();
        BancoDados.Conexao.Close();

        ConfereEscalas();
    }

    [Fact]
    public void SelecionaDadosEmitente_acerta_as_casas_decimais()
    {
        ZeraEscalas();

        // No explicit call restores the decimals here; the query itself is expected to do it, as
        // ConfereEscalas checks below.
        string xml = spress.SelecionaDadosEmitente("12.345.678/0001-90", "");

        Assert.Equal(new[] { "AUTO CENTER PAULISTA LTDA" }, Janelas.Valores(xml, "Nome"));
        Assert.Equal(new[] { "3550308" }, Janelas.Valores(xml, "MunicipioCod"));
        Assert.Equal(new[] { "RUA DAS FLORES" }, Janelas.Valores(xml, "Logradouro"));
        Assert.Equal(new[] { "(11) 33334444" }, Janelas.Valores(xml, "Fone"));
        ConfereEscalas();

        // The name with a trailing space must still match the issuer.
        Assert.Equal(new[] { "98765432000110" }, Janelas.Valores(spress.SelecionaDadosEmitente("", "campinas "), "CNPJ"));
    }

    [Fact]
    public void SelecionaNFe_com_limites_de_data_e_numero()
    {
        string xml = spress.SelecionaNFe("12345678000190", "", 0, 0, "01/03/2024", "31/03/2024");
        Assert.Equal(new[] { "101", "102" }, Janelas.Valores(xml, "Numero").OrderBy(v => v));
        // Spress dates carry an extra ":00" part that the Evmeria results do not.
        Assert.Equal(new[] { "05/03/2024 10:20:30:00", "20/03/2024 08:00:00:00" }, Janelas.Valores(xml, "emissao").OrderBy(v => v));
        // Spress values drop trailing zeros, so 1400 has no decimal part.
        Assert.Equal(new[] { "1400", "800.25" }, Janelas.Valores(xml, "valor").OrderBy(v => v));

        // A date mask with only separators counts as no date, the same as an empty string.
        xml = spress.SelecionaNFe("", "1", 102, 103, "  /  /    ", "");
        Assert.Equal(new[] { "102", "103" }, Janelas.Valores(xml, "Numero").OrderBy(v => v));
    }
}
