/* Stand-in for the ERP's Firebird database that class Spress reads: just the tables and
   columns that Spress's SQL reads, with a few rows, and the MDF-e tables whose decimals
   AcertaCasasDecimais mends, created without decimals. */

create table tglfilial (filialcod integer, filialnrocgc numeric(14));
create table tglmunici (municicodibge integer, municinom varchar(60), estadocod char(2));
create table tnfsenfsa (
  filialcod integer, senfsacod varchar(3), senfsades varchar(40), senfsaidtnfelet char(1));
create table tnecanesa (
  filialcod integer, canesacodacesso varchar(44), senfsacod varchar(3),
  canesanrocanfsa varchar(10), canesadatemissao varchar(8), canesahoremissao varchar(8),
  canesanrocgccpf varchar(14), canesavlrtotnota numeric(15,2), stanfecod integer,
  canesaidttipnota varchar(3), espdoccod varchar(2));
create table ger_revenda (
  cnpj varchar(14), insc_estadual varchar(20), razao_social varchar(60), tipovia varchar(10),
  endereco varchar(60), nro_endereco varchar(10), complemento varchar(30), bairro varchar(30),
  cidade varchar(40), cep varchar(8), telefone varchar(15), ddd_telefone varchar(3),
  cliente integer);
create table fat_cliente (cliente integer, uf char(2));
create table ger_estado (uf char(2), cod_uf varchar(2));
create table fat_cep (cep varchar(8), cod_municipio integer);
create table mdfenfe (id integer, valor numeric(13));
create table mdfe (id integer, vcarga numeric(13), qcarga numeric(11));
create table mdfevaleped (id integer, vvaleped numeric(13));

insert into tglfilial values (1, 12345678000190);
insert into tglfilial values (2, 98765432000110);
insert into tglmunici values (3550308, 'SAO PAULO', 'SP');
insert into tglmunici values (3509502, 'CAMPINAS', 'SP');
insert into tglmunici values (3304557, 'RIO DE JANEIRO', 'RJ');
insert into tnfsenfsa values (1, '1', 'MDF-E SERIE 1', 'M');
insert into tnfsenfsa values (1, '2', 'NF-E SERIE 2', 'S');
insert into tnfsenfsa values (2, '3', 'MDF-E CAMPINAS', 'M');
insert into tnecanesa values (1, '35240312345678000190550010000001011000001010', '1',
  '0000000101', '20240305', '10203000', '12345678909', 1400.00, 4, 'PRO', 'NF');
insert into tnecanesa values (1, '35240312345678000190550010000001021000001020', '1',
  '0000000102', '20240320', '08000000', '11222333000181', 800.25, 4, 'PRO', 'NF');
insert into tnecanesa values (1, '35240412345678000190550010000001031000001030', '1',
  '0000000103', '20240415', '17450000', '12345678909', 300.00, 4, 'PRO', 'NF');
insert into ger_revenda values ('12345678000190', '110042490114', 'AUTO CENTER PAULISTA LTDA',
  'RUA ', 'DAS FLORES', '100', 'SALA 2', 'CENTRO', 'SAO PAULO', '01001000', '33334444', '11', 10);
insert into ger_revenda values ('98765432000110', '244123456119', 'VEICULOS CAMPINAS SA',
  'AV ', 'BRASIL', '2000', '', 'JARDIM', 'CAMPINAS', '13010000', '32325555', '19', 11);
insert into fat_cliente values (10, 'SP');
insert into fat_cliente values (11, 'SP');
insert into ger_estado values ('SP', '35');
insert into fat_cep values ('01001000', 3550308);
insert into fat_cep values ('13010000', 3509502);
insert into mdfenfe values (1, 1500);
insert into mdfe values (1, 1500, 12);
insert into mdfevaleped values (1, 40);
commit;
