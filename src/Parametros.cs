using System;
using System.Windows.Forms;

namespace MDFe.Evmeria
{
    /// <summary>
    /// Settings dialog opened by Parametriza: shows the connection settings of the INI file and
    /// saves them back. Evmeria and Spress read and write the same file and section.
    /// </summary>
    public partial class Parametros : Form
    {
        private Evmeria evmeria = new Evmeria();

        public Parametros()
        {
            InitializeComponent();
        }

        private void Parametros_Load(object sender, EventArgs e)
        {
            DadosConexao Dados = evmeria.LeDadosConexao();

            numTipoBD.Value = Dados.TipoBD;
            txtDLL.Text = Dados.DLL;
            txtHost.Text = Dados.Host;
            txtDatabase.Text = Dados.Database;
            txtUsuario.Text = Dados.Usuario;
            txtSenha.Text = Dados.Senha;
        }

        private void btnGravar_Click(object sender, EventArgs e)
        {
            DadosConexao Dados = new DadosConexao();

            Dados.TipoBD = (int)numTipoBD.Value;
            Dados.DLL = txtDLL.Text;
            Dados.Host = txtHost.Text;
            Dados.Database = txtDatabase.Text;
            Dados.Usuario = txtUsuario.Text;
            Dados.Senha = txtSenha.Text;

            evmeria.GravaDadosConexao(Dados);
            Close();
        }

        private void btnCancelar_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
