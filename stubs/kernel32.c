/*
 * Stand-in for kernel32's GetPrivateProfileString and WritePrivateProfileString, the two
 * Windows functions that IniFile calls through DllImport("kernel32"). Built by stubs/run into
 * libkernel32.so, which Mono loads in their place. A Windows path "C:\dir\file.ini" is read as
 * $DRIVE_C/dir/file.ini (the current folder when DRIVE_C is unset).
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <ctype.h>

static void caminho_local(const char *windows, char *local, size_t tamanho)
{
    const char *drive = getenv("DRIVE_C");
    size_t i;

    if (strncasecmp(windows, "C:", 2) == 0)
        snprintf(local, tamanho, "%s%s", drive ? drive : ".", windows + 2);
    else
        snprintf(local, tamanho, "%s", windows);
    for (i = 0; local[i]; i++)
        if (local[i] == '\\')
            local[i] = '/';
}

static char *le_arquivo(const char *caminho)
{
    FILE *f = fopen(caminho, "rb");
    char *texto;
    long n;

    if (!f)
        return NULL;
    fseek(f, 0, SEEK_END);
    n = ftell(f);
    fseek(f, 0, SEEK_SET);
    texto = malloc(n + 1);
    n = (long)fread(texto, 1, n, f);
    texto[n] = 0;
    fclose(f);
    return texto;
}

/* Trims the blanks around [ini, fim) and compares it with nome, regardless of case. */
static int mesmo_nome(const char *ini, const char *fim, const char *nome)
{
    while (ini < fim && isspace((unsigned char)*ini))
        ini++;
    while (fim > ini && isspace((unsigned char)fim[-1]))
        fim--;
    return (size_t)(fim - ini) == strlen(nome) && strncasecmp(ini, nome, fim - ini) == 0;
}

/*
 * Finds key in [section] of texto. *fim_secao gets the end of the section's last line (NULL when
 * the section is missing); the result is the start of the key's line, or NULL.
 */
static char *procura(char *texto, const char *section, const char *key, char **fim_secao)
{
    char *linha = texto, *achada = NULL;
    int dentro = 0;

    *fim_secao = NULL;
    while (*linha) {
        char *fim = strchr(linha, '\n');
        char *ini = linha, *igual;

        if (!fim)
            fim = linha + strlen(linha);
        while (ini < fim && isspace((unsigned char)*ini))
            ini++;
        if (*ini == '[') {
            char *fecha = memchr(ini, ']', fim - ini);
            dentro = fecha && mesmo_nome(ini + 1, fecha, section);
        } else if (dentro) {
            igual = memchr(ini, '=', fim - ini);
            if (!achada && igual && mesmo_nome(ini, igual, key))
                achada = linha;
        }
        if (dentro)
            *fim_secao = *fim ? fim + 1 : fim;
        linha = *fim ? fim + 1 : fim;
    }
    return achada;
}

int GetPrivateProfileString(const char *section, const char *key, const char *def,
                            char *buffer, int size, const char *path)
{
    char local[4096], *texto, *fim_secao, *linha, *valor, *fim;
    int n;

    caminho_local(path, local, sizeof local);
    texto = le_arquivo(local);
    linha = texto ? procura(texto, section, key, &fim_secao) : NULL;
    if (linha) {
        valor = strchr(linha, '=') + 1;
        fim = valor + strcspn(valor, "\r\n");
        while (valor < fim && isspace((unsigned char)*valor))
            valor++;
        while (fim > valor && isspace((unsigned char)fim[-1]))
            fim--;
    } else {
        valor = (char *)(def ? def : "");
        fim = valor + strlen(valor);
    }
    n = (int)(fim - valor);
    if (n > size - 1)
        n = size - 1;
    memcpy(buffer, valor, n);
    buffer[n] = 0;
    free(texto);
    return n;
}

long WritePrivateProfileString(const char *section, const char *key, const char *value,
                               const char *path)
{
    char local[4096], *texto, *fim_secao, *linha;
    FILE *f;

    caminho_local(path, local, sizeof local);
    texto = le_arquivo(local);
    if (!texto)
        texto = calloc(1, 1);
    linha = procura(texto, section, key, &fim_secao);
    f = fopen(local, "wb");
    if (!f) {
        free(texto);
        return 0;
    }
    if (linha) {
        char *depois = strchr(linha, '\n');
        fwrite(texto, 1, linha - texto, f);
        fprintf(f, "%s=%s\r\n", key, value);
        fputs(depois ? depois + 1 : "", f);
    } else if (fim_secao) {
        fwrite(texto, 1, fim_secao - texto, f);
        if (fim_secao > texto && fim_secao[-1] != '\n')
            fputs("\r\n", f);
        fprintf(f, "%s=%s\r\n", key, value);
        fputs(fim_secao, f);
    } else {
        fputs(texto, f);
        if (*texto && texto[strlen(texto) - 1] != '\n')
            fputs("\r\n", f);
        fprintf(f, "[%s]\r\n%s=%s\r\n", section, key, value);
    }
    fclose(f);
    free(texto);
    return 1;
}
