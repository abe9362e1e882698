-- Stand-in of SQL Server's own side (not to be had here) on a PostgreSQL database: the built-in catalog view and
-- functions that the installer's script (007_QuaretixInShopDataExchange/install/objectsdb.sql) and the business
-- layer's SQL texts take from the server (sys.objects, OBJECT_ID, isNull). They live in the schema sys, on the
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
-- the database's search path: its own schema, then the server's
DO $$ BEGIN EXECUTE format('ALTER DATABASE %I SET search_path = "$user", public, sys', current_database()); END $$;
