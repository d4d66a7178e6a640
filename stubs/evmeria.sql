-- Stand-in for the ERP's SQL Server database that class Evmeria reads, on PostgreSQL behind
-- stubs/sqlserver.py: just the tables and columns that Evmeria's SQL reads, with a few rows,
-- and the pieces of SQL Server that its SQL relies on.

-- cast(... as datetime), and dates read day first, as a Brazilian SQL Server reads '05-03-2024'.
create domain datetime as timestamp;
do $$ begin
  execute format('alter database %I set datestyle = ''ISO, DMY''', current_database());
end $$;

create table ger_revenda (
  empresa integer, revenda integer, cnpj varchar(14), insc_estadual varchar(20),
  razao_social varchar(60), tipovia varchar(10), endereco varchar(60), nro_endereco varchar(10),
  complemento varchar(30), bairro varchar(30), cidade varchar(40), cep varchar(8),
  cliente integer, modelo_mdfe integer);
create table fat_cliente (cliente integer, telefone varchar(15), ddd_telefone varchar(3));
create table fat_cep (cep varchar(8), cod_municipio integer, uf char(2));
create table fat_cod_municipio (cod_municipio integer, municipio varchar(60), uf char(2));
create table ger_formulario_capa (
  empresa integer, formulario integer, serie varchar(3), des_formulario varchar(40));
create table fat_movimento_capa (
  empresa integer, revenda integer, cliente integer, nfe_chave_acesso varchar(44),
  serie_nota_fiscal varchar(3), numero_nota_fiscal integer, dta_processamento timestamp,
  dta_entrada_saida timestamp, tot_nota_fiscal numeric(15,2), valdesconto numeric(15,2),
  valdesconto_mo numeric(15,2), icms_desonerado numeric(15,2), nfe_situacao char(1),
  tipo_nf char(1), nfe_protocolo_emissao varchar(20), status char(1));
create table fat_pessoa_fisica (cliente integer, cpf numeric(11));
create table fat_pessoa_juridica (cliente integer, cgc varchar(14));

insert into ger_revenda values
  (1, 1, '12345678000190', '110042490114', 'AUTO CENTER PAULISTA LTDA', 'RUA', 'DAS FLORES',
   '100', 'SALA 2', 'CENTRO', 'SAO PAULO', '01001000', 10, 58),
  (1, 2, '98765432000110', '244123456119', 'VEICULOS CAMPINAS SA', 'AV', 'BRASIL', '2000',
   '', 'JARDIM', 'CAMPINAS', '13010000', 11, 59);
insert into fat_cliente values (10, '33334444', '11'), (11, '32325555', '19'), (20, '', ''), (21, '', '');
insert into fat_cep values ('01001000', 3550308, 'SP'), ('13010000', 3509502, 'SP');
insert into fat_cod_municipio values
  (3550308, 'SAO PAULO', 'SP'), (3509502, 'CAMPINAS', 'SP'), (3304557, 'RIO DE JANEIRO', 'RJ');
insert into ger_formulario_capa values
  (1, 58, '1', 'MDF-E SERIE 1'), (1, 58, 'A1', 'MDF-E SERIE A1'), (1, 59, '2', 'MDF-E CAMPINAS');
insert into fat_movimento_capa values
  (1, 1, 20, '35240312345678000190550010000001011000001010', '1', 101, '2024-03-05 10:20:30',
   '2024-03-05', 1500.00, 100.00, null, 0.50, 'A', 'E', '135240000001', 'F'),
  (1, 1, 21, '35240312345678000190550010000001021000001020', '1', 102, '2024-03-20 08:00:00',
   '2024-03-20', 800.25, null, null, null, 'A', 'E', '135240000002', 'F'),
  (1, 1, 20, '35240412345678000190550010000001031000001030', '1', 103, '2024-04-15 17:45:00',
   '2024-04-15', 300.00, null, null, null, 'A', 'E', '135240000003', 'F'),
  (1, 1, 21, '35240312345678000190550010000001041000001040', '1', 104, '2024-03-21 09:00:00',
   '2024-03-21', 50.00, null, null, null, 'C', 'E', '135240000004', 'F');
insert into fat_pessoa_fisica values (20, 01234567890);
insert into fat_pessoa_juridica values (21, '01222333000181');
