-- Stand-in of SQL Server's own side (not to be had here) on a PostgreSQL database: the built-in catalog view and
-- functions that the installer's script (007_QuaretixInShopDataExchange/install/objectsdb.sql) and the business
-- layer's SQL texts take from the server (sys.objects, sys.columns, OBJECT_ID, isNull, GETDATE, DATEADD, COUNT as an
-- int, a bit compared with 0 or 1, '+' of texts). They live in the schema sys, on the
-- database's search path after the database's own schema. Run once on a new database (as its owner) before
-- InshopInstaller or the script runs; running it again changes nothing.
CREATE SCHEMA IF NOT EXISTS sys;
-- sys.objects: the tables (U) and views (V) of the current schema (the database's own objects)
CREATE OR REPLACE VIEW sys.objects AS
  SELECT c.oid AS object_id, c.relname AS name, CASE c.relkind WHEN 'v' THEN 'V' ELSE 'U' END AS type
  FROM pg_class c JOIN pg_namespace n ON n.oid = c.relnamespace
  WHERE n.nspname = current_schema() AND c.relkind IN ('r', 'v');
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

-- ===== The built-ins of the given T-SQL texts' other forms (issue 34) =====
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
-- ===== end of issue 34's block =====

-- the database's search path: its own schema, then the server's (before PostgreSQL's own catalog, whose count
-- gives a bigint)
DO $$ BEGIN EXECUTE format('ALTER DATABASE %I SET search_path = "$user", public, sys, pg_catalog', current_database()); END $$;
