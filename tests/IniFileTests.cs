/*
 * Checks that Spress writes and Evmeria reads the same INI settings. Also checks that keys missing
 * from the configuration section come back as defaults, 0 or an empty string.
 */
using System;
using System.IO;
using MDFe.Evmeria;
using Xunit;

public class IniFileTests
{
    [Fact]
    public void GravaDadosConexao_e_LeDadosConexao_usam_o_mesmo_arquivo()
    {
        new Spress().GravaDadosConexao(new DadosConexao { TipoBD = 4, DLL = "x", Host = "servidor", Database = "base", Usuario = "usuario", Senha = "senha" });

        DadosConexao Dados = new Evmeria().LeDadosConexao();

        Assert.Equal(new object[] { 4, "x", "servidor", "base", "usuario", "senha" },
            new object[] { Dados.TipoBD, Dados.DLL, Dados.Host, Dados.Database, Dados.Usuario, Dados.Senha });
    }

    [Fact]
    public void Chave_ausente_devolve_o_padrao()
    {
        // The path is built from the DRIVE_C environment variable, which must be set for this
        // test.
        string arquivo = Path.Combine(Environment.GetEnvironmentVariable("DRIVE_C"), "Beltaro Sistemas", "MDFe", "MDF-e.ini");
        // TipoBD sits only in another section, so it must be ignored and read as 0.
        File.WriteAllText(arquivo, "[OUTRA]\r\nTipoBD=3\r\n[CONFIGURACAO]\r\nHost=servidor\r\n");

        DadosConexao Dados = new Spress().LeDadosConexao();

        Assert.Equal(0, Dados.TipoBD);
        Assert.Equal("", Dados.DLL);
        Assert.Equal("servidor", Dados.Host);
    }
}
