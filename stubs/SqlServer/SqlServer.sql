-- Stand-in of SQL Server's own side (not to be had here) on a PostgreSQL database: the built-in catalog view and
-- functions that the installer's script (Quaretix.InShop.DataExchange/install/objectsdb.sql) and the business
-- layer's SQL texts take from the server (sys.objects, sys.columns, OBJECT_ID, isNull, GETDATE, DATEADD, COUNT as an
-- int, a bit compared with 0 or 1, '+' of texts, LEN; SQL Server's keys and certificates over pgcrypto). They live in
-- the schema sys, on the
-- database's search path after the database's own schema. Run once on a new database (as its owner) before
-- InshopInstaller or the script runs; running it again changes nothing.
CREATE SCHEMA IF NOT EXISTS sys;
-- sys.objects: the tables (U), views (V) and procedures (P: functions) of the current schema (the database's own objects)
CREATE OR REPLACE VIEW sys.objects AS
  SELECT c.oid AS object_id, c.relname AS name, CASE c.relkind WHEN 'v' THEN 'V' ELSE 'U' END AS type
  FROM pg_class c JOIN pg_namespace n ON n.oid = c.relnamespace
  WHERE n.nspname = current_schema() AND c.relkind IN ('r', 'v')
  UNION ALL SELECT p.oid, p.proname, 'P' FROM pg_proc p JOIN pg_namespace n ON n.oid = p.pronamespace
  WHERE n.nspname = current_schema();
-- isNull(bit, int), e.g. isNull(bitIsDefault,0)=1
CREATE OR REPLACE FUNCTION sys.isNull(boolean, int) RETURNS int AS 'SELECT coalesce($1::int, $2)' LANGUAGE sql IMMUTABLE;
CREATE OR REPLACE FUNCTION sys.isNull(int, int) RETURNS int AS 'SELECT coalesce($1, $2)' LANGUAGE sql IMMUTABLE;
-- OBJECT_ID('dbo.name'): the table, view or function of that name on the search path, else NULL
CREATE OR REPLACE FUNCTION sys.OBJECT_ID(text) RETURNS oid AS $$
  SELECT coalesce((SELECT c.oid FROM pg_class c JOIN pg_namespace n ON n.oid = c.relnamespace
      WHERE c.relname = lower(regexp_replace($1, '^dbo\.', '', 'i')) AND n.nspname = ANY(current_schemas(false)) LIMIT 1),
    (SELECT p.oid FROM pg_proc p JOIN pg_namespace n ON n.oid = p.pronamespace
      WHERE p.proname = lower(regexp_replace($1, '^dbo\.', '', 'i')) AND n.nspname = ANY(current_schemas(false)) LIMIT 1));
$$ LANGUAGE sql STABLE;

-- ===== The built-ins of the given T-SQL texts' other forms =====
-- a bit column compared with 0 or 1 (bitIsDeleted=0, bitIsTest != 1, @bitIsTest = 1)
CREATE OR REPLACE FUNCTION sys.bit_eq_int(boolean, int) RETURNS boolean AS 'SELECT $1::int = $2' LANGUAGE sql IMMUTABLE;
CREATE OR REPLACE FUNCTION sys.bit_ne_int(boolean, int) RETURNS boolean AS 'SELECT $1::int <> $2' LANGUAGE sql IMMUTABLE;
DO $$ BEGIN
  CREATE OPERATOR sys.= (LEFTARG = boolean, RIGHTARG = int, FUNCTION = sys.bit_eq_int, NEGATOR = OPERATOR(sys.<>));
  CREATE OPERATOR sys.<> (LEFTARG = boolean, RIGHTARG = int, FUNCTION = sys.bit_ne_int, NEGATOR = OPERATOR(sys.=));
EXCEPTION WHEN duplicate_function THEN NULL;
END $$;
-- '+' joins texts ('%'+@strEventInterfaceName)
DO $$ BEGIN
  CREATE OPERATOR sys.+ (LEFTARG = text, RIGHTARG = text, FUNCTION = textcat);
EXCEPTION WHEN duplicate_function THEN NULL;
END $$;
-- isNull(a, b) of any two values of one type (IsNull(datValidSince, '2000-01-01'), isNull(strValue, strDefaultValue))
CREATE OR REPLACE FUNCTION sys.isNull(anycompatible, anycompatible) RETURNS anycompatible AS 'SELECT coalesce($1, $2)' LANGUAGE sql IMMUTABLE;
-- COUNT is an int, as the callers read it ((int)ExecuteScalar("SELECT count(*) ..."))
CREATE OR REPLACE FUNCTION sys.count_step(int, anyelement) RETURNS int AS 'SELECT $1 + 1' LANGUAGE sql IMMUTABLE STRICT;
CREATE OR REPLACE AGGREGATE sys.count(*) (SFUNC = int4inc, STYPE = int, INITCOND = 0);
DO $$ DECLARE t text; BEGIN
  FOREACH t IN ARRAY ARRAY['smallint', 'int', 'bigint', 'numeric', 'double precision', 'text', 'boolean', 'timestamp', 'uuid'] LOOP
    EXECUTE format('CREATE OR REPLACE AGGREGATE sys.count(%s) (SFUNC = sys.count_step, STYPE = int, INITCOND = 0)', t);
  END LOOP;
END $$;
-- GETDATE(): the statement's local time; DATEADD(unit, n, date) (DBEngine passes the unit's bare word as text)
CREATE OR REPLACE FUNCTION sys.GETDATE() RETURNS timestamp AS 'SELECT statement_timestamp()::timestamp' LANGUAGE sql STABLE;
CREATE OR REPLACE FUNCTION sys.DATEADD(text, numeric, timestamp) RETURNS timestamp AS 'SELECT $3 + $2 * (''1 '' || $1)::interval' LANGUAGE sql IMMUTABLE;
-- sys.columns: the columns of the tables and views (object_id as OBJECT_ID gives it); names compare as SQL Server's
-- catalog compares them, case-insensitively
CREATE EXTENSION IF NOT EXISTS citext WITH SCHEMA sys;
CREATE OR REPLACE VIEW sys.columns AS
  SELECT a.attrelid AS object_id, a.attname::text::sys.citext AS name, a.attnum AS column_id
  FROM pg_attribute a JOIN pg_class c ON c.oid = a.attrelid
  WHERE a.attnum > 0 AND NOT a.attisdropped AND c.relkind IN ('r', 'v');
-- ===== end of the built-ins of the given T-SQL texts' other forms =====

-- ---- Keys and certificates (the personal-data encryption) ----------------------------------------------------------
-- SQL Server's CREATE MASTER KEY / CERTIFICATE / SYMMETRIC KEY and OPEN / CLOSE SYMMETRIC KEY (DBEngine turns these
-- statements into the calls of sys.create_* / open_ / close_symmetric_key below), Key_Guid, EncryptByKey and
-- DecryptByKey, over pgcrypto (a trusted extension: the database's owner creates it). The keys are the database's:
-- they are kept in its schema (table sqlserver_keys, made by the first key statement). A certificate's secret is kept
-- encrypted by its password; a symmetric key's material is derived from its certificate's secret and its GUID, so it
-- is had only with the certificate's password. An opened key lives in the connection's session (a setting), as in
-- SQL Server; EncryptByKey and DecryptByKey give NULL while it is not open. The encrypted value is the key's GUID
-- (16 bytes) followed by the PGP-encrypted UTF-8 text.
CREATE EXTENSION IF NOT EXISTS pgcrypto SCHEMA sys;
CREATE OR REPLACE FUNCTION sys.create_keys_table() RETURNS void AS $$
BEGIN
  IF to_regclass('sqlserver_keys') IS NULL THEN
    CREATE TABLE sqlserver_keys (kind char(1), name text, subject text, parent text, key_guid uuid, secret bytea, PRIMARY KEY (kind, name));
  END IF;
END
$$ LANGUAGE plpgsql;
CREATE OR REPLACE FUNCTION sys.create_master_key(password text) RETURNS void AS $$
BEGIN
  PERFORM sys.create_keys_table();
  IF EXISTS (SELECT 1 FROM sqlserver_keys WHERE kind = 'M') THEN
    RAISE EXCEPTION 'There is already a master key in the database.';
  END IF;
  INSERT INTO sqlserver_keys (kind, name, secret) VALUES ('M', '##MS_DatabaseMasterKey##', sys.pgp_sym_encrypt_bytea(sys.gen_random_bytes(32), password));
END
$$ LANGUAGE plpgsql;
CREATE OR REPLACE FUNCTION sys.create_certificate(name text, password text, subject text) RETURNS void AS $$
BEGIN
  PERFORM sys.create_keys_table();
  INSERT INTO sqlserver_keys (kind, name, subject, secret) VALUES ('C', $1, subject, sys.pgp_sym_encrypt_bytea(sys.gen_random_bytes(32), password));
END
$$ LANGUAGE plpgsql;
CREATE OR REPLACE FUNCTION sys.create_symmetric_key(name text, algorithm text, certificate text) RETURNS void AS $$
BEGIN
  PERFORM sys.create_keys_table();
  IF NOT EXISTS (SELECT 1 FROM sqlserver_keys WHERE kind = 'C' AND sqlserver_keys.name = certificate) THEN
    RAISE EXCEPTION 'Cannot find the certificate ''%''.', certificate;
  END IF;
  INSERT INTO sqlserver_keys (kind, name, subject, parent, key_guid) VALUES ('K', $1, algorithm, certificate, gen_random_uuid());
END
$$ LANGUAGE plpgsql;
-- the session's setting of an opened key
CREATE OR REPLACE FUNCTION sys.open_key_setting(key_guid uuid) RETURNS text AS
  'SELECT ''sqlserver_keys.k'' || replace($1::text, ''-'', '''')' LANGUAGE sql IMMUTABLE;
CREATE OR REPLACE FUNCTION sys.open_symmetric_key(name text, certificate text, password text) RETURNS void AS $$
DECLARE g uuid; s bytea;
BEGIN
  PERFORM sys.create_keys_table();
  SELECT k.key_guid, c.secret INTO g, s FROM sqlserver_keys k JOIN sqlserver_keys c ON c.kind = 'C' AND c.name = k.parent
    WHERE k.kind = 'K' AND k.name = $1 AND k.parent = certificate;
  IF g IS NULL THEN
    RAISE EXCEPTION 'Cannot find the symmetric key ''%'' protected by the certificate ''%''.', $1, certificate;
  END IF;
  BEGIN
    s := sys.pgp_sym_decrypt_bytea(s, password);
  EXCEPTION WHEN others THEN
    RAISE EXCEPTION 'The decryption key is incorrect.';
  END;
  PERFORM set_config(sys.open_key_setting(g), encode(sys.hmac(g::text::bytea, s, 'sha256'), 'hex'), false);
END
$$ LANGUAGE plpgsql;
CREATE OR REPLACE FUNCTION sys.Key_Guid(name text) RETURNS uuid AS $$
BEGIN
  PERFORM sys.create_keys_table();
  RETURN (SELECT key_guid FROM sqlserver_keys WHERE kind = 'K' AND sqlserver_keys.name = $1);
END
$$ LANGUAGE plpgsql;
CREATE OR REPLACE FUNCTION sys.close_symmetric_key(name text) RETURNS void AS
  'SELECT set_config(sys.open_key_setting(sys.Key_Guid($1)), '''', false) WHERE sys.Key_Guid($1) IS NOT NULL' LANGUAGE sql;
CREATE OR REPLACE FUNCTION sys.EncryptByKey(key_guid uuid, cleartext text) RETURNS bytea AS $$
  SELECT decode(replace($1::text, '-', ''), 'hex') || sys.pgp_sym_encrypt_bytea(convert_to($2, 'UTF8'), k, 'cipher-algo=aes256')
  FROM nullif(current_setting(sys.open_key_setting($1), true), '') k WHERE k IS NOT NULL;
$$ LANGUAGE sql VOLATILE;
CREATE OR REPLACE FUNCTION sys.DecryptByKey(ciphertext bytea) RETURNS bytea AS $$
DECLARE k text := nullif(current_setting('sqlserver_keys.k' || encode(substr(ciphertext, 1, 16), 'hex'), true), '');
BEGIN
  RETURN sys.pgp_sym_decrypt_bytea(substr(ciphertext, 17), k);
EXCEPTION WHEN others THEN
  RETURN NULL;
END
$$ LANGUAGE plpgsql STABLE;
-- convert(nvarchar(n), value) (DBEngine's form of it: sys.convert_nvarchar(n, value)): DecryptByKey's UTF-8 text
CREATE OR REPLACE FUNCTION sys.convert_nvarchar(n int, value bytea) RETURNS text AS 'SELECT left(convert_from($2, ''UTF8''), $1)' LANGUAGE sql IMMUTABLE;
-- the picture checks' LEN (without trailing spaces)
CREATE OR REPLACE FUNCTION sys.LEN(text) RETURNS int AS 'SELECT length(rtrim($1, '' ''))' LANGUAGE sql IMMUTABLE;
-- ---- end of the keys and certificates ----

-- the database's search path: its own schema, then the server's (before PostgreSQL's own catalog, whose count
-- gives a bigint)
DO $$ BEGIN EXECUTE format('ALTER DATABASE %I SET search_path = "$user", public, sys, pg_catalog', current_database()); END $$;
