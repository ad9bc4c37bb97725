/* Stand-in for the native SQLite.Interop.dll that System.Data.SQLite 1.0.111 calls (the package ships it for
 * Windows and linux-x64 only). Built over Debian's libsqlite3 on every machine by ../../run.sh:
 *   gcc -shared -fPIC -O2 -o SQLite.Interop.dll interop_shim.c -lsqlite3
 * The *_interop entry points are written here over the public sqlite3 API; every other plain sqlite3_* entry point
 * the managed side imports resolves through this library's dependency on libsqlite3 (the callback setters after
 * sqlite3_close_interop check their connection first). Text lengths are byte counts. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <sqlite3.h>
#include <stdint.h>
#include <string.h>

#define EXPORT __attribute__((visibility("default")))

static const char *with_len(const char *text, int *len)
{
    *len = text ? (int)strlen(text) : 0;
    return text;
}

static const void *with_len16(const void *text, int *len)
{
    const uint16_t *p = text;
    int n = 0;
    while (p && p[n]) n++;
    *len = n * 2;
    return text;
}

EXPORT const char *interop_libversion(void) { return "1.0.111.0"; }
EXPORT const char *interop_sourceid(void) { return "vDataScraper stubs/sqlite-interop over libsqlite3"; }
EXPORT const char *interop_compileoption_get(int n) { return n == 0 ? "VDATASCRAPER_INTEROP_STUB" : 0; }
EXPORT int interop_compileoption_used(const char *name) { return name && !strcmp(name, "VDATASCRAPER_INTEROP_STUB"); }

/* SQL functions the real interop library adds to every connection and System.Data.SQLite.EF6 emits. */
static void last_rows_affected(sqlite3_context *ctx, int argc, sqlite3_value **argv)
{
    (void)argc; (void)argv;
    sqlite3_result_int(ctx, sqlite3_changes(sqlite3_context_db_handle(ctx)));
}

/* charindex(needle, haystack [, start]): 1-based character position of needle, 0 when absent */
static void charindex(sqlite3_context *ctx, int argc, sqlite3_value **argv)
{
    const char *needle, *haystack, *from, *hit;
    int skip, position = 1;
    if (sqlite3_value_type(argv[0]) == SQLITE_NULL || sqlite3_value_type(argv[1]) == SQLITE_NULL) {
        sqlite3_result_null(ctx);
        return;
    }
    needle = (const char *)sqlite3_value_text(argv[0]);
    haystack = (const char *)sqlite3_value_text(argv[1]);
    from = haystack;
    for (skip = argc == 3 ? sqlite3_value_int(argv[2]) - 1 : 0; *from && skip > 0; skip--)
        do from++; while ((*from & 0xC0) == 0x80);
    hit = strstr(from, needle);
    if (!hit) {
        sqlite3_result_int(ctx, 0);
        return;
    }
    for (; haystack < hit; haystack++)
        if ((*haystack & 0xC0) != 0x80) position++;
    sqlite3_result_int(ctx, position);
}

/* reverse(text), character by character in UTF-8 */
static void reverse(sqlite3_context *ctx, int argc, sqlite3_value **argv)
{
    const char *text = (const char *)sqlite3_value_text(argv[0]);
    int len = sqlite3_value_bytes(argv[0]), i = 0, width;
    char *out;
    (void)argc;
    if (!text) {
        sqlite3_result_null(ctx);
        return;
    }
    out = sqlite3_malloc(len + 1);
    if (!out) {
        sqlite3_result_error_nomem(ctx);
        return;
    }
    while (i < len) {
        for (width = 1; i + width < len && (text[i + width] & 0xC0) == 0x80; width++);
        memcpy(out + len - i - width, text + i, width);
        i += width;
    }
    sqlite3_result_text(ctx, out, len, sqlite3_free);
}

EXPORT int sqlite3_open_interop(const char *file, const char *vfs, int flags, int extra, sqlite3 **db)
{
    int rc = sqlite3_open_v2(file, db, flags, vfs && *vfs ? vfs : 0);
    (void)extra;
    if (rc == SQLITE_OK) {
        sqlite3_create_function(*db, "last_rows_affected", 0, SQLITE_UTF8, 0, last_rows_affected, 0, 0);
        sqlite3_create_function(*db, "charindex", 2, SQLITE_UTF8 | SQLITE_DETERMINISTIC, 0, charindex, 0, 0);
        sqlite3_create_function(*db, "charindex", 3, SQLITE_UTF8 | SQLITE_DETERMINISTIC, 0, charindex, 0, 0);
        sqlite3_create_function(*db, "reverse", 1, SQLITE_UTF8 | SQLITE_DETERMINISTIC, 0, reverse, 0, 0);
    }
    return rc;
}

EXPORT int sqlite3_open16_interop(const char *file, const char *vfs, int flags, int extra, sqlite3 **db)
{
    int rc = sqlite3_open_interop(file, vfs, flags, extra, db);
    return rc == SQLITE_OK ? sqlite3_exec(*db, "PRAGMA encoding = \"UTF-16\";", 0, 0, 0) : rc;
}

/* A statement still open when its connection is closed (a command cut short by Thread.Abort) keeps the connection,
 * with its transaction and the database's write lock, until that statement is finalized: reset them and roll the
 * transaction back first, so that closing always releases the database. */
EXPORT int sqlite3_close_interop(sqlite3 *db)
{
    sqlite3_stmt *stmt = NULL;
    while ((stmt = sqlite3_next_stmt(db, stmt)) != NULL)
        sqlite3_reset(stmt);
    if (!sqlite3_get_autocommit(db))
        sqlite3_exec(db, "ROLLBACK", NULL, NULL, NULL);
    return sqlite3_close_v2(db);
}

/* Mono can raise a Thread.Abort right after the close above returns, before System.Data.SQLite drops the released
 * (zeroed) handle; the connection's second Close then unhooks its callbacks on a NULL connection, which Debian's
 * libsqlite3 (built without SQLITE_ENABLE_API_ARMOR) dereferences. These entry points refuse a NULL connection, as
 * an armored build does, and hand every other call on to libsqlite3. */
#define ARMORED(type, name, params, args, refused) \
    EXPORT type name params \
    { \
        static type (*next) params; \
        if (!db) return refused; \
        if (!next) *(void **)&next = dlsym(RTLD_NEXT, #name); \
        return next args; \
    }
ARMORED(void *, sqlite3_rollback_hook, (sqlite3 *db, void (*f)(void *), void *arg), (db, f, arg), 0)
ARMORED(void *, sqlite3_commit_hook, (sqlite3 *db, int (*f)(void *), void *arg), (db, f, arg), 0)
ARMORED(void *, sqlite3_update_hook, (sqlite3 *db, void (*f)(void *, int, const char *, const char *, sqlite3_int64),
                                      void *arg), (db, f, arg), 0)
ARMORED(int, sqlite3_trace_v2, (sqlite3 *db, unsigned mask, int (*f)(unsigned, void *, void *, void *), void *arg),
        (db, mask, f, arg), SQLITE_MISUSE)
ARMORED(int, sqlite3_set_authorizer, (sqlite3 *db, int (*f)(void *, int, const char *, const char *, const char *,
                                      const char *), void *arg), (db, f, arg), SQLITE_MISUSE)
ARMORED(int, sqlite3_busy_handler, (sqlite3 *db, int (*f)(void *, int), void *arg), (db, f, arg), SQLITE_MISUSE)

EXPORT void sqlite3_progress_handler(sqlite3 *db, int n, int (*f)(void *), void *arg)
{
    static void (*next)(sqlite3 *, int, int (*)(void *), void *);
    if (!db) return;
    if (!next) *(void **)&next = dlsym(RTLD_NEXT, "sqlite3_progress_handler");
    next(db, n, f, arg);
}

EXPORT int sqlite3_changes_interop(sqlite3 *db) { return sqlite3_changes(db); }
EXPORT int sqlite3_finalize_interop(sqlite3_stmt *stmt) { return sqlite3_finalize(stmt); }
EXPORT int sqlite3_reset_interop(sqlite3_stmt *stmt) { return sqlite3_reset(stmt); }
EXPORT int sqlite3_backup_finish_interop(sqlite3_backup *backup) { return sqlite3_backup_finish(backup); }
EXPORT int sqlite3_blob_close_interop(sqlite3_blob *blob) { return sqlite3_blob_close(blob); }
EXPORT int sqlite3_malloc_size_interop(void *p) { return (int)sqlite3_msize(p); }
EXPORT const char *sqlite3_errmsg_interop(sqlite3 *db, int *len) { return with_len(sqlite3_errmsg(db), len); }

EXPORT int sqlite3_prepare_interop(sqlite3 *db, const char *sql, int bytes, sqlite3_stmt **stmt,
                                   const char **tail, int *tail_len)
{
    int rc = sqlite3_prepare_v2(db, sql, bytes, stmt, tail);
    *tail_len = !*tail ? 0 : bytes >= 0 ? bytes - (int)(*tail - sql) : (int)strlen(*tail);
    return rc;
}

#define TEXT_COLUMN(name, call) \
    EXPORT const char *name(sqlite3_stmt *stmt, int i, int *len) { return with_len(call(stmt, i), len); }
#define TEXT16_COLUMN(name, call) \
    EXPORT const void *name(sqlite3_stmt *stmt, int i, int *len) { return with_len16(call(stmt, i), len); }
TEXT_COLUMN(sqlite3_column_name_interop, sqlite3_column_name)
TEXT_COLUMN(sqlite3_column_decltype_interop, sqlite3_column_decltype)
TEXT_COLUMN(sqlite3_column_database_name_interop, sqlite3_column_database_name)
TEXT_COLUMN(sqlite3_column_table_name_interop, sqlite3_column_table_name)
TEXT_COLUMN(sqlite3_column_origin_name_interop, sqlite3_column_origin_name)
TEXT16_COLUMN(sqlite3_column_name16_interop, sqlite3_column_name16)
TEXT16_COLUMN(sqlite3_column_decltype16_interop, sqlite3_column_decltype16)
TEXT16_COLUMN(sqlite3_column_database_name16_interop, sqlite3_column_database_name16)
TEXT16_COLUMN(sqlite3_column_table_name16_interop, sqlite3_column_table_name16)
TEXT16_COLUMN(sqlite3_column_origin_name16_interop, sqlite3_column_origin_name16)

EXPORT const char *sqlite3_column_text_interop(sqlite3_stmt *stmt, int i, int *len)
{
    const char *text = (const char *)sqlite3_column_text(stmt, i);
    *len = sqlite3_column_bytes(stmt, i);
    return text;
}

EXPORT const void *sqlite3_column_text16_interop(sqlite3_stmt *stmt, int i, int *len)
{
    const void *text = sqlite3_column_text16(stmt, i);
    *len = sqlite3_column_bytes16(stmt, i);
    return text;
}

EXPORT const char *sqlite3_value_text_interop(sqlite3_value *value, int *len)
{
    const char *text = (const char *)sqlite3_value_text(value);
    *len = sqlite3_value_bytes(value);
    return text;
}

EXPORT const void *sqlite3_value_text16_interop(sqlite3_value *value, int *len)
{
    const void *text = sqlite3_value_text16(value);
    *len = sqlite3_value_bytes16(value);
    return text;
}

EXPORT const char *sqlite3_bind_parameter_name_interop(sqlite3_stmt *stmt, int i, int *len)
{
    return with_len(sqlite3_bind_parameter_name(stmt, i), len);
}

EXPORT int sqlite3_table_column_metadata_interop(sqlite3 *db, const char *schema, const char *table,
    const char *column, const char **type, const char **collation, int *not_null, int *primary_key,
    int *autoincrement, int *type_len, int *collation_len)
{
    int rc = sqlite3_table_column_metadata(db, schema, table, column, type, collation, not_null, primary_key,
                                           autoincrement);
    with_len(rc == SQLITE_OK ? *type : 0, type_len);
    with_len(rc == SQLITE_OK ? *collation : 0, collation_len);
    return rc;
}

EXPORT int sqlite3_create_function_interop(sqlite3 *db, const char *name, int args, int encoding, void *user,
    void (*func)(sqlite3_context *, int, sqlite3_value **), void (*step)(sqlite3_context *, int, sqlite3_value **),
    void (*final)(sqlite3_context *), int need_collation)
{
    (void)need_collation;
    return sqlite3_create_function(db, name, args, encoding, user, func, step, final);
}

/* These need SQLite's internals (cursors, indexes, collations), which the public API does not offer:
 * they answer "not available" and the managed side goes without them. */
EXPORT int sqlite3_index_column_info_interop(sqlite3 *db, const char *schema, const char *index, const char *column,
    int *sort_order, int *on_error, const char **collation, int *collation_len)
{
    (void)db; (void)schema; (void)index; (void)column;
    *sort_order = *on_error = *collation_len = 0;
    *collation = 0;
    return SQLITE_ERROR;
}
EXPORT int sqlite3_table_cursor_interop(sqlite3_stmt *stmt, int db, int root) { (void)stmt; (void)db; (void)root; return -1; }
EXPORT int sqlite3_cursor_rowid_interop(sqlite3_stmt *stmt, int cursor, sqlite3_int64 *rowid)
{
    (void)stmt; (void)cursor;
    *rowid = 0;
    return SQLITE_ERROR;
}
EXPORT const char *sqlite3_context_collseq_interop(sqlite3_context *ctx, int *type, int *encoding, int *len)
{
    (void)ctx;
    *type = *encoding = *len = 0;
    return 0;
}
EXPORT int sqlite3_context_collcompare_interop(sqlite3_context *ctx, const void *a, int a_len, const void *b, int b_len)
{
    (void)ctx; (void)a; (void)a_len; (void)b; (void)b_len;
    return 0;
}
