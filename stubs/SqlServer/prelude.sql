-- Stand-in for SQL Server (part of stubs/SqlServer): what PostgreSQL needs to read the rewritten T-SQL -
-- case-insensitive text (citext), bit as boolean, + on strings and dates, and the T-SQL built-in functions.
-- Loaded once into template1 of the private cluster, so every database created after it has them.
CREATE EXTENSION IF NOT EXISTS citext;

-- bit columns are boolean; T-SQL compares and assigns them with 0/1.
UPDATE pg_cast SET castcontext = 'i' WHERE castsource = 'integer'::regtype AND casttarget = 'boolean'::regtype;
CREATE CAST (integer AS citext) WITH INOUT AS IMPLICIT;
CREATE CAST (bigint AS citext) WITH INOUT AS IMPLICIT;
CREATE CAST (numeric AS citext) WITH INOUT AS IMPLICIT;

CREATE FUNCTION tsql_concat(text, text) RETURNS text LANGUAGE sql IMMUTABLE STRICT AS $$ SELECT $1 || $2 $$;
CREATE OPERATOR + (LEFTARG = text, RIGHTARG = text, FUNCTION = tsql_concat);
-- unary + before a string (SELECT +'Company: ' + name): the string itself
CREATE FUNCTION tsql_plus(text) RETURNS text LANGUAGE sql IMMUTABLE STRICT AS $$ SELECT $1 $$;
CREATE OPERATOR + (RIGHTARG = text, FUNCTION = tsql_plus);
CREATE FUNCTION tsql_adddays(timestamp, numeric) RETURNS timestamp LANGUAGE sql IMMUTABLE STRICT AS $$ SELECT $1 + $2 * interval '1 day' $$;
CREATE FUNCTION tsql_subdays(timestamp, numeric) RETURNS timestamp LANGUAGE sql IMMUTABLE STRICT AS $$ SELECT $1 - $2 * interval '1 day' $$;
CREATE OPERATOR + (LEFTARG = timestamp, RIGHTARG = numeric, FUNCTION = tsql_adddays);
CREATE OPERATOR - (LEFTARG = timestamp, RIGHTARG = numeric, FUNCTION = tsql_subdays);
-- CAST(n AS DATETIME) is the date n days after 1900-01-01; CAST(date AS FLOAT) is that number of days.
CREATE FUNCTION tsql_daystodate(integer) RETURNS timestamp LANGUAGE sql IMMUTABLE STRICT AS $$ SELECT timestamp '1900-01-01' + $1 * interval '1 day' $$;
CREATE FUNCTION tsql_daystodate(numeric) RETURNS timestamp LANGUAGE sql IMMUTABLE STRICT AS $$ SELECT timestamp '1900-01-01' + $1 * interval '1 day' $$;
CREATE FUNCTION tsql_daystodate(double precision) RETURNS timestamp LANGUAGE sql IMMUTABLE STRICT AS $$ SELECT timestamp '1900-01-01' + $1 * interval '1 day' $$;
CREATE FUNCTION tsql_datetodays(timestamp) RETURNS double precision LANGUAGE sql IMMUTABLE STRICT AS $$ SELECT extract(epoch FROM $1 - timestamp '1900-01-01') / 86400 $$;
CREATE CAST (integer AS timestamp) WITH FUNCTION tsql_daystodate(integer);
CREATE CAST (numeric AS timestamp) WITH FUNCTION tsql_daystodate(numeric);
CREATE CAST (double precision AS timestamp) WITH FUNCTION tsql_daystodate(double precision);
CREATE CAST (timestamp AS double precision) WITH FUNCTION tsql_datetodays(timestamp);

-- stored procedures, kept as their T-SQL text and run by the server
CREATE TABLE tds_procedure (name text PRIMARY KEY, definition text NOT NULL);

CREATE FUNCTION getdate() RETURNS timestamp LANGUAGE sql STABLE AS $$ SELECT localtimestamp(3)::timestamp $$;
CREATE FUNCTION getutcdate() RETURNS timestamp LANGUAGE sql STABLE AS $$ SELECT (now() AT TIME ZONE 'UTC')::timestamp(3) $$;
CREATE FUNCTION sysdatetime() RETURNS timestamp LANGUAGE sql STABLE AS $$ SELECT localtimestamp $$;
CREATE FUNCTION newid() RETURNS uuid LANGUAGE sql VOLATILE AS $$ SELECT gen_random_uuid() $$;
CREATE FUNCTION scope_identity() RETURNS numeric LANGUAGE plpgsql VOLATILE AS $$
BEGIN RETURN lastval(); EXCEPTION WHEN object_not_in_prerequisite_state THEN RETURN NULL; END $$;
CREATE FUNCTION db_name() RETURNS text LANGUAGE sql STABLE AS $$ SELECT current_database()::text $$;
CREATE FUNCTION suser_sname() RETURNS text LANGUAGE sql STABLE AS $$ SELECT current_user::text $$;
CREATE FUNCTION len(text) RETURNS integer LANGUAGE sql IMMUTABLE STRICT AS $$ SELECT length(rtrim($1)) $$;
-- (LEN of a number counts the characters of its text, as SQL Server converts it)
CREATE FUNCTION len(numeric) RETURNS integer LANGUAGE sql IMMUTABLE STRICT AS $$ SELECT length($1::text) $$;
CREATE FUNCTION datalength(text) RETURNS integer LANGUAGE sql IMMUTABLE STRICT AS $$ SELECT octet_length($1) $$;
CREATE FUNCTION charindex(text, text, integer DEFAULT 1) RETURNS integer LANGUAGE sql IMMUTABLE STRICT AS $$
    SELECT CASE WHEN strpos(substr(lower($2), greatest($3, 1)), lower($1)) = 0 THEN 0
                ELSE strpos(substr(lower($2), greatest($3, 1)), lower($1)) + greatest($3, 1) - 1 END $$;
CREATE FUNCTION replicate(text, integer) RETURNS text LANGUAGE sql IMMUTABLE STRICT AS $$ SELECT repeat($1, $2) $$;
CREATE FUNCTION space(integer) RETURNS text LANGUAGE sql IMMUTABLE STRICT AS $$ SELECT repeat(' ', $1) $$;
CREATE FUNCTION stuff(text, integer, integer, text) RETURNS text LANGUAGE sql IMMUTABLE AS $$
    SELECT overlay($1 placing coalesce($4, '') from $2 for $3) $$;
CREATE FUNCTION isnumeric(text) RETURNS integer LANGUAGE sql IMMUTABLE AS $$
    SELECT CASE WHEN $1 ~ '^\s*[-+]?([0-9]+\.?[0-9]*|\.[0-9]+)([eE][-+]?[0-9]+)?\s*$' THEN 1 ELSE 0 END $$;
CREATE FUNCTION str(double precision, integer DEFAULT 10, integer DEFAULT 0) RETURNS text LANGUAGE sql IMMUTABLE STRICT AS $$
    SELECT lpad(round($1::numeric, $3)::text, $2) $$;
CREATE FUNCTION round(double precision, integer) RETURNS double precision LANGUAGE sql IMMUTABLE STRICT AS $$ SELECT round($1::numeric, $2)::double precision $$;
CREATE FUNCTION round(numeric, integer, integer) RETURNS numeric LANGUAGE sql IMMUTABLE STRICT AS $$
    SELECT CASE WHEN $3 = 0 THEN round($1, $2) ELSE trunc($1, $2) END $$;
CREATE FUNCTION round(double precision, integer, integer) RETURNS double precision LANGUAGE sql IMMUTABLE STRICT AS $$
    SELECT round($1::numeric, $2, $3)::double precision $$;
CREATE FUNCTION square(double precision) RETURNS double precision LANGUAGE sql IMMUTABLE STRICT AS $$ SELECT $1 * $1 $$;
CREATE FUNCTION string_split(text, text) RETURNS TABLE (value citext) LANGUAGE sql IMMUTABLE AS $$
    SELECT unnest(string_to_array($1, $2))::citext $$;

-- dates: the part names come in as text ('day', 'dd', 'month', ...)
CREATE FUNCTION tsql_part(text) RETURNS text LANGUAGE sql IMMUTABLE AS $$
    SELECT CASE lower($1) WHEN 'yy' THEN 'year' WHEN 'yyyy' THEN 'year' WHEN 'qq' THEN 'quarter' WHEN 'q' THEN 'quarter'
        WHEN 'mm' THEN 'month' WHEN 'm' THEN 'month' WHEN 'dd' THEN 'day' WHEN 'd' THEN 'day' WHEN 'dy' THEN 'doy'
        WHEN 'y' THEN 'doy' WHEN 'dayofyear' THEN 'doy' WHEN 'wk' THEN 'week' WHEN 'ww' THEN 'week' WHEN 'dw' THEN 'dow'
        WHEN 'weekday' THEN 'dow' WHEN 'hh' THEN 'hour' WHEN 'mi' THEN 'minute' WHEN 'n' THEN 'minute' WHEN 'ss' THEN 'second'
        WHEN 's' THEN 'second' WHEN 'ms' THEN 'millisecond' ELSE lower($1) END $$;
CREATE FUNCTION dateadd(text, numeric, timestamp) RETURNS timestamp LANGUAGE sql IMMUTABLE STRICT AS $$
    SELECT CASE tsql_part($1) WHEN 'quarter' THEN $3 + trunc($2) * 3 * interval '1 month' WHEN 'doy' THEN $3 + trunc($2) * interval '1 day'
        WHEN 'dow' THEN $3 + trunc($2) * interval '1 day' ELSE $3 + trunc($2) * ('1 ' || tsql_part($1))::interval END $$;
CREATE FUNCTION datediff(text, timestamp, timestamp) RETURNS integer LANGUAGE sql IMMUTABLE STRICT AS $$
    SELECT CASE tsql_part($1)
        WHEN 'year' THEN extract(year FROM $3) - extract(year FROM $2)
        WHEN 'quarter' THEN (extract(year FROM $3) - extract(year FROM $2)) * 4 + extract(quarter FROM $3) - extract(quarter FROM $2)
        WHEN 'month' THEN (extract(year FROM $3) - extract(year FROM $2)) * 12 + extract(month FROM $3) - extract(month FROM $2)
        WHEN 'week' THEN (date_trunc('day', $3)::date - extract(dow FROM $3)::integer - (date_trunc('day', $2)::date - extract(dow FROM $2)::integer)) / 7
        WHEN 'hour' THEN extract(epoch FROM date_trunc('hour', $3) - date_trunc('hour', $2)) / 3600
        WHEN 'minute' THEN extract(epoch FROM date_trunc('minute', $3) - date_trunc('minute', $2)) / 60
        WHEN 'second' THEN extract(epoch FROM date_trunc('second', $3) - date_trunc('second', $2))
        WHEN 'millisecond' THEN extract(epoch FROM $3 - $2) * 1000
        ELSE $3::date - $2::date END::integer $$;
-- (the second and millisecond parts as T-SQL counts them: PostgreSQL's second holds the fraction, its millisecond the seconds)
CREATE FUNCTION datepart(text, timestamp) RETURNS integer LANGUAGE sql IMMUTABLE STRICT AS $$
    SELECT CASE tsql_part($1) WHEN 'dow' THEN extract(dow FROM $2) + 1 WHEN 'second' THEN floor(date_part('second', $2))
        WHEN 'millisecond' THEN floor(date_part('milliseconds', $2))::integer % 1000 ELSE date_part(tsql_part($1), $2) END::integer $$;
CREATE FUNCTION datename(text, timestamp) RETURNS text LANGUAGE sql IMMUTABLE STRICT AS $$
    SELECT CASE tsql_part($1) WHEN 'month' THEN trim(to_char($2, 'Month')) WHEN 'dow' THEN trim(to_char($2, 'Day'))
        ELSE datepart($1, $2)::text END $$;
CREATE FUNCTION year(timestamp) RETURNS integer LANGUAGE sql IMMUTABLE STRICT AS $$ SELECT extract(year FROM $1)::integer $$;
CREATE FUNCTION month(timestamp) RETURNS integer LANGUAGE sql IMMUTABLE STRICT AS $$ SELECT extract(month FROM $1)::integer $$;
CREATE FUNCTION day(timestamp) RETURNS integer LANGUAGE sql IMMUTABLE STRICT AS $$ SELECT extract(day FROM $1)::integer $$;
CREATE FUNCTION eomonth(timestamp, integer DEFAULT 0) RETURNS timestamp LANGUAGE sql IMMUTABLE STRICT AS $$
    SELECT (date_trunc('month', $1) + ($2 + 1) * interval '1 month' - interval '1 day')::timestamp $$;
CREATE FUNCTION datefromparts(integer, integer, integer) RETURNS timestamp LANGUAGE sql IMMUTABLE STRICT AS $$
    SELECT make_date($1, $2, $3)::timestamp $$;

-- CONVERT(type, value, style)
CREATE FUNCTION tsql_style(timestamp, integer) RETURNS text LANGUAGE sql IMMUTABLE STRICT AS $$
    SELECT to_char($1, CASE WHEN $2 < 100 AND $2 NOT IN (8, 20, 21, 23, 26) THEN replace(f, 'YYYY', 'YY') ELSE f END)
    FROM (SELECT CASE $2 % 100 WHEN 1 THEN 'MM/DD/YYYY' WHEN 3 THEN 'DD/MM/YYYY' WHEN 4 THEN 'DD.MM.YYYY'
        WHEN 5 THEN 'DD-MM-YYYY' WHEN 6 THEN 'DD Mon YYYY' WHEN 7 THEN 'Mon DD, YYYY' WHEN 8 THEN 'HH24:MI:SS'
        WHEN 10 THEN 'MM-DD-YYYY' WHEN 11 THEN 'YYYY/MM/DD' WHEN 12 THEN 'YYYYMMDD' WHEN 20 THEN 'YYYY-MM-DD HH24:MI:SS'
        WHEN 21 THEN 'YYYY-MM-DD HH24:MI:SS.MS' WHEN 23 THEN 'YYYY-MM-DD' WHEN 26 THEN 'YYYY-MM-DD"T"HH24:MI:SS.MS'
        ELSE 'Mon DD YYYY HH12:MIAM' END AS f) x $$;
CREATE FUNCTION tsql_style(numeric, integer) RETURNS text LANGUAGE sql IMMUTABLE STRICT AS $$ SELECT $1::text $$;
CREATE FUNCTION tsql_style(text, integer) RETURNS text LANGUAGE sql IMMUTABLE STRICT AS $$ SELECT $1 $$;
-- (an unseparated yyyymmdd string is read as such whatever the style, as SQL Server does)
-- (a date or datetime column converted with a style is the same value: its text form is ISO's)
CREATE FUNCTION tsql_todate(text, integer) RETURNS timestamp LANGUAGE sql IMMUTABLE STRICT AS $$
    SELECT CASE WHEN $1 ~ '^[0-9]{8}$' THEN to_timestamp($1, 'YYYYMMDD') WHEN $1 ~ '^[0-9]{4}-[0-9]{2}-[0-9]{2}' THEN $1::timestamp ELSE CASE $2 % 100 WHEN 3 THEN to_timestamp($1, 'DD/MM/YYYY HH24:MI:SS') WHEN 4 THEN to_timestamp($1, 'DD.MM.YYYY')
        WHEN 5 THEN to_timestamp($1, 'DD-MM-YYYY') WHEN 1 THEN to_timestamp($1, 'MM/DD/YYYY HH24:MI:SS')
        WHEN 12 THEN to_timestamp($1, 'YYYYMMDD') ELSE $1::timestamp END END::timestamp $$;

-- the catalog views the code probes (sys.objects/tables/columns/foreign_keys, sysobjects/syscolumns, INFORMATION_SCHEMA);
-- the server reads sys.X as tds_sys.X and INFORMATION_SCHEMA.X as tds_information_schema.X
CREATE FUNCTION tds_object_id(name text) RETURNS integer LANGUAGE sql IMMUTABLE AS $$ SELECT abs(hashtext(lower(name))) $$;
CREATE FUNCTION object_id(name text, type text DEFAULT NULL) RETURNS integer LANGUAGE sql STABLE AS $$
    SELECT CASE WHEN to_regclass(quote_ident(n)) IS NOT NULL OR to_regclass(n) IS NOT NULL
                  OR EXISTS (SELECT 1 FROM pg_proc p WHERE p.proname = n) OR EXISTS (SELECT 1 FROM tds_procedure d WHERE d.name = n)
                THEN tds_object_id(n) END
    FROM (SELECT lower(replace(replace(regexp_replace(name, '^(tempdb)?\.?(dbo)?\.', '', 'i'), '[', ''), ']', '')) AS n) x $$;
CREATE FUNCTION tds_object_regclass(name text) RETURNS regclass LANGUAGE sql STABLE AS $$
    SELECT coalesce(to_regclass(quote_ident(n)), to_regclass(n))
    FROM (SELECT lower(replace(replace(regexp_replace(name, '^(tempdb)?\.?(dbo)?\.', '', 'i'), '[', ''), ']', '')) AS n) x $$;
CREATE SCHEMA tds_sys;
CREATE VIEW tds_sys.objects AS
    SELECT c.relname::citext AS name, tds_object_id(c.relname) AS object_id,
           (CASE c.relkind WHEN 'v' THEN 'V' ELSE 'U' END)::citext AS type,
           (CASE c.relkind WHEN 'v' THEN 'VIEW' ELSE 'USER_TABLE' END)::citext AS type_desc
    FROM pg_class c JOIN pg_namespace s ON s.oid = c.relnamespace
    WHERE c.relkind IN ('r', 'v', 'p') AND (s.nspname = 'public' OR s.oid = pg_my_temp_schema()) AND c.relname <> 'tds_procedure'
    UNION ALL SELECT d.name::citext, tds_object_id(d.name), 'P', 'SQL_STORED_PROCEDURE' FROM tds_procedure d
    UNION ALL SELECT p.proname::citext, tds_object_id(p.proname), (CASE WHEN p.proretset THEN 'IF' ELSE 'FN' END)::citext, 'SQL_FUNCTION'
    FROM pg_proc p JOIN pg_namespace s ON s.oid = p.pronamespace WHERE s.nspname = 'public';
CREATE VIEW tds_sys.tables AS SELECT name, object_id, type FROM tds_sys.objects WHERE type = 'U';
CREATE VIEW tds_sys.views AS SELECT name, object_id, type FROM tds_sys.objects WHERE type = 'V';
CREATE VIEW tds_sys.procedures AS SELECT name, object_id, type FROM tds_sys.objects WHERE type = 'P';
CREATE VIEW tds_sys.columns AS
    SELECT a.attname::citext AS name, tds_object_id(c.relname) AS object_id, a.attnum::integer AS column_id,
           (CASE format_type(a.atttypid, NULL) WHEN 'citext' THEN 231 WHEN 'text' THEN 231 WHEN 'integer' THEN 56
                WHEN 'bigint' THEN 127 WHEN 'smallint' THEN 52 WHEN 'double precision' THEN 62 WHEN 'real' THEN 59
                WHEN 'numeric' THEN 106 WHEN 'boolean' THEN 104 WHEN 'date' THEN 40 WHEN 'bytea' THEN 165 WHEN 'uuid' THEN 36
                WHEN 'time without time zone' THEN 41 ELSE 61 END)::smallint AS system_type_id
    FROM pg_attribute a JOIN pg_class c ON c.oid = a.attrelid JOIN pg_namespace s ON s.oid = c.relnamespace
    WHERE a.attnum > 0 AND NOT a.attisdropped AND c.relkind IN ('r', 'v', 'p') AND (s.nspname = 'public' OR s.oid = pg_my_temp_schema());
CREATE VIEW tds_sys.sysobjects AS SELECT name, object_id AS id, type AS xtype, type FROM tds_sys.objects;
CREATE VIEW tds_sys.syscolumns AS SELECT name, object_id AS id, column_id AS colid, system_type_id AS xtype FROM tds_sys.columns;
CREATE VIEW tds_sys.foreign_keys AS
    SELECT k.conname::citext AS name, tds_object_id(c.relname) AS parent_object_id, tds_object_id(f.relname) AS referenced_object_id,
           0 AS is_disabled
    FROM pg_constraint k JOIN pg_class c ON c.oid = k.conrelid JOIN pg_class f ON f.oid = k.confrelid
    JOIN pg_namespace s ON s.oid = c.relnamespace WHERE k.contype = 'f' AND s.nspname = 'public';
CREATE FUNCTION object_name(id integer) RETURNS citext LANGUAGE sql STABLE AS $$
    SELECT name FROM tds_sys.objects WHERE object_id = id LIMIT 1 $$;
-- COL_LENGTH: the column's width in bytes (-1 for a variable one), NULL where the table or column does not stand
CREATE FUNCTION col_length(tbl text, col text) RETURNS integer LANGUAGE sql STABLE AS $$
    SELECT (CASE WHEN a.attlen > 0 THEN a.attlen ELSE -1 END)::integer FROM pg_attribute a
    WHERE a.attrelid = tds_object_regclass(tbl) AND a.attname = lower(col) AND a.attnum > 0 AND NOT a.attisdropped $$;
CREATE SCHEMA tds_information_schema;
CREATE VIEW tds_information_schema.tables AS
    SELECT current_database()::citext AS table_catalog, 'dbo'::citext AS table_schema, name AS table_name,
           (CASE type WHEN 'V' THEN 'VIEW' ELSE 'BASE TABLE' END)::citext AS table_type
    FROM tds_sys.objects WHERE type IN ('U', 'V');
CREATE VIEW tds_information_schema.columns AS
    SELECT current_database()::citext AS table_catalog, 'dbo'::citext AS table_schema, c.table_name::citext AS table_name,
           c.column_name::citext AS column_name, c.ordinal_position::integer AS ordinal_position,
           (CASE c.udt_name WHEN 'citext' THEN 'nvarchar' WHEN 'int4' THEN 'int' WHEN 'int8' THEN 'bigint' WHEN 'int2' THEN 'smallint'
                WHEN 'float8' THEN 'float' WHEN 'numeric' THEN 'decimal' WHEN 'bool' THEN 'bit' WHEN 'timestamp' THEN 'datetime'
                WHEN 'bytea' THEN 'varbinary' WHEN 'uuid' THEN 'uniqueidentifier' ELSE c.udt_name END)::citext AS data_type,
           c.is_nullable::citext AS is_nullable, (CASE WHEN c.udt_name = 'citext' THEN -1 END)::integer AS character_maximum_length,
           c.numeric_precision::integer AS numeric_precision, c.numeric_scale::integer AS numeric_scale
    FROM information_schema.columns c WHERE c.table_schema = 'public' OR c.table_schema LIKE 'pg_temp%';
CREATE VIEW tds_information_schema.routines AS
    SELECT name AS routine_name, 'dbo'::citext AS routine_schema, (CASE type WHEN 'P' THEN 'PROCEDURE' ELSE 'FUNCTION' END)::citext AS routine_type
    FROM tds_sys.objects WHERE type IN ('P', 'FN', 'IF');
GRANT USAGE ON SCHEMA tds_sys, tds_information_schema TO PUBLIC;
GRANT SELECT ON ALL TABLES IN SCHEMA tds_sys, tds_information_schema TO PUBLIC;

-- SUM keeps the integer type of its argument as in T-SQL (the server puts public before pg_catalog on the
-- search path, so these come before the built-in ones)
CREATE AGGREGATE sum(integer) (SFUNC = int4pl, STYPE = integer);
CREATE AGGREGATE sum(bigint) (SFUNC = int8pl, STYPE = bigint);
-- QUOTENAME(name[, quote]): the name between brackets (or the quote given), its closing quote doubled
CREATE FUNCTION quotename(text, text DEFAULT '[') RETURNS text LANGUAGE sql IMMUTABLE AS $$
    SELECT CASE $2 WHEN '''' THEN '''' || replace($1, '''', '''''') || '''' WHEN '"' THEN '"' || replace($1, '"', '""') || '"'
        ELSE '[' || replace($1, ']', ']]') || ']' END $$;
-- CHECKSUM_AGG: the checksums of a group folded together (exclusive or), as T-SQL's
CREATE AGGREGATE checksum_agg(integer) (SFUNC = int4xor, STYPE = integer);

-- FORMAT(value, '.NET format'[, culture]) for dates ('dd/MM/yyyy', 'MMM yyyy', ...) and numbers ('#,0.00', '#0', 'N2')
CREATE FUNCTION format(timestamp, text, text DEFAULT NULL) RETURNS text LANGUAGE plpgsql IMMUTABLE AS $$
DECLARE f text := $2; o text := ''; i integer := 1; c text; n integer;
BEGIN
    IF $1 IS NULL OR f IS NULL THEN RETURN NULL; END IF;
    WHILE i <= length(f) LOOP
        c := substr(f, i, 1); n := 1;
        WHILE substr(f, i + n, 1) = c LOOP n := n + 1; END LOOP;
        o := o || CASE
            WHEN c = 'y' THEN CASE WHEN n >= 3 THEN 'YYYY' ELSE 'YY' END
            WHEN c = 'M' THEN CASE n WHEN 1 THEN 'FMMM' WHEN 2 THEN 'MM' WHEN 3 THEN 'Mon' ELSE 'FMMonth' END
            WHEN c = 'd' THEN CASE n WHEN 1 THEN 'FMDD' WHEN 2 THEN 'DD' WHEN 3 THEN 'Dy' ELSE 'FMDay' END
            WHEN c = 'H' THEN CASE n WHEN 1 THEN 'FMHH24' ELSE 'HH24' END
            WHEN c = 'h' THEN CASE n WHEN 1 THEN 'FMHH12' ELSE 'HH12' END
            WHEN c = 'm' THEN CASE n WHEN 1 THEN 'FMMI' ELSE 'MI' END
            WHEN c = 's' THEN CASE n WHEN 1 THEN 'FMSS' ELSE 'SS' END
            WHEN c = 'f' THEN 'MS'
            WHEN c = 't' THEN 'AM'
            ELSE '"' || repeat(c, n) || '"' END;
        i := i + n;
    END LOOP;
    RETURN to_char($1, o);
END $$;
CREATE FUNCTION format(numeric, text, text DEFAULT NULL) RETURNS text LANGUAGE plpgsql IMMUTABLE AS $$
DECLARE f text := $2; ip text; fp text := ''; grp boolean; zeros integer; t text := ''; k integer;
BEGIN
    IF $1 IS NULL OR f IS NULL THEN RETURN NULL; END IF;
    IF upper(f) ~ '^[NF][0-9]*$' THEN
        grp := upper(left(f, 1)) = 'N'; zeros := 1; fp := repeat('0', coalesce(nullif(substr(f, 2), '')::integer, 2));
    ELSIF upper(f) ~ '^D[0-9]*$' THEN
        grp := false; zeros := coalesce(nullif(substr(f, 2), '')::integer, 1);
    ELSE
        ip := split_part(f, '.', 1);
        grp := position(',' in ip) > 0;
        zeros := length(ip) - length(replace(ip, '0', ''));
        fp := translate(split_part(f, '.', 2), '#', '9');
    END IF;
    FOR k IN 1..28 LOOP
        t := CASE WHEN k <= zeros THEN '0' ELSE '9' END || t;
        IF grp AND k % 3 = 0 AND k < 28 THEN t := ',' || t; END IF;
    END LOOP;
    t := ltrim(t, ',');
    RETURN to_char($1, 'FM' || t || CASE WHEN fp <> '' THEN '.' || fp ELSE '' END);
END $$;
CREATE FUNCTION format(double precision, text, text DEFAULT NULL) RETURNS text LANGUAGE sql IMMUTABLE AS $$ SELECT format($1::numeric, $2, $3) $$;

-- COLUMNPROPERTY(object_id, column, 'IsIdentity' | 'AllowsNull')
CREATE FUNCTION columnproperty(integer, text, text) RETURNS integer LANGUAGE sql STABLE AS $$
    SELECT CASE upper($3) WHEN 'ISIDENTITY' THEN (a.attidentity <> '')::integer WHEN 'ALLOWSNULL' THEN (NOT a.attnotnull)::integer END
    FROM pg_attribute a JOIN pg_class c ON c.oid = a.attrelid
    WHERE tds_object_id(c.relname) = $1 AND a.attname = lower($2) AND a.attnum > 0 LIMIT 1 $$;

-- T-SQL converts numbers to text in string functions, and text to the column's type on assignment
CREATE FUNCTION rtrim(numeric) RETURNS text LANGUAGE sql IMMUTABLE STRICT AS $$ SELECT rtrim($1::text) $$;
CREATE FUNCTION ltrim(numeric) RETURNS text LANGUAGE sql IMMUTABLE STRICT AS $$ SELECT ltrim($1::text) $$;
CREATE FUNCTION rtrim(double precision) RETURNS text LANGUAGE sql IMMUTABLE STRICT AS $$ SELECT rtrim($1::text) $$;
CREATE FUNCTION ltrim(double precision) RETURNS text LANGUAGE sql IMMUTABLE STRICT AS $$ SELECT ltrim($1::text) $$;
CREATE CAST (citext AS integer) WITH INOUT AS ASSIGNMENT;
CREATE CAST (citext AS bigint) WITH INOUT AS ASSIGNMENT;
CREATE CAST (citext AS numeric) WITH INOUT AS ASSIGNMENT;
CREATE CAST (citext AS double precision) WITH INOUT AS ASSIGNMENT;
CREATE CAST (citext AS timestamp) WITH INOUT AS ASSIGNMENT;

-- what '' means next to a value of each type in T-SQL (ISNULL(x, ''), x = ''): 1900-01-01 for dates, 0 for numbers
CREATE FUNCTION tsql_blank(timestamp) RETURNS timestamp LANGUAGE sql IMMUTABLE AS $$ SELECT '1900-01-01'::timestamp $$;
CREATE FUNCTION tsql_blank(date) RETURNS date LANGUAGE sql IMMUTABLE AS $$ SELECT '1900-01-01'::date $$;
CREATE FUNCTION tsql_blank(text) RETURNS text LANGUAGE sql IMMUTABLE AS $$ SELECT ''::text $$;
CREATE FUNCTION tsql_blank(citext) RETURNS citext LANGUAGE sql IMMUTABLE AS $$ SELECT ''::citext $$;
CREATE FUNCTION tsql_blank(integer) RETURNS integer LANGUAGE sql IMMUTABLE AS $$ SELECT 0 $$;
CREATE FUNCTION tsql_blank(bigint) RETURNS bigint LANGUAGE sql IMMUTABLE AS $$ SELECT 0::bigint $$;
CREATE FUNCTION tsql_blank(numeric) RETURNS numeric LANGUAGE sql IMMUTABLE AS $$ SELECT 0::numeric $$;
CREATE FUNCTION tsql_blank(double precision) RETURNS double precision LANGUAGE sql IMMUTABLE AS $$ SELECT 0::double precision $$;
CREATE FUNCTION tsql_blank(boolean) RETURNS boolean LANGUAGE sql IMMUTABLE AS $$ SELECT false $$;

-- integer compared with text (MONTH(d) = SUBSTRING(@Period, 5, 2)): T-SQL converts the text to the integer.
CREATE FUNCTION tsql_int_eq_text(integer, text) RETURNS boolean LANGUAGE sql IMMUTABLE STRICT AS $$ SELECT $1 = $2::integer $$;
CREATE FUNCTION tsql_text_eq_int(text, integer) RETURNS boolean LANGUAGE sql IMMUTABLE STRICT AS $$ SELECT $1::integer = $2 $$;
CREATE OPERATOR = (LEFTARG = integer, RIGHTARG = text, FUNCTION = tsql_int_eq_text);
CREATE OPERATOR = (LEFTARG = text, RIGHTARG = integer, FUNCTION = tsql_text_eq_int);

-- DATEDIFF with an integer date: T-SQL reads the integer as days after 1900-01-01.
CREATE FUNCTION datediff(text, timestamp, integer) RETURNS integer LANGUAGE sql IMMUTABLE STRICT AS $$ SELECT datediff($1, $2, timestamp '1900-01-01' + $3 * interval '1 day') $$;
-- DATEDIFF(m, HIRED_DATE, '20260101') with a date column and a string date (the employee main information report's
-- service years): the string is the date (without this the (timestamp, timestamp) and (timestamp, integer) forms tie).
CREATE FUNCTION datediff(text, timestamp, text) RETURNS integer LANGUAGE sql IMMUTABLE STRICT AS $$ SELECT datediff($1, $2, $3::timestamp) $$;

-- DATEDIFF/DATEADD with the integer date 0 (DATEADD(m, DATEDIFF(m, 0, d) + 1, 0), the first of the next month, as the
-- Indonesian 1721-A1 list takes it): T-SQL reads the integer as days after 1900-01-01.
CREATE FUNCTION datediff(text, integer, text) RETURNS integer LANGUAGE sql IMMUTABLE STRICT AS $$ SELECT datediff($1, timestamp '1900-01-01' + $2 * interval '1 day', $3::timestamp) $$;
CREATE FUNCTION dateadd(text, numeric, integer) RETURNS timestamp LANGUAGE sql IMMUTABLE STRICT AS $$ SELECT dateadd($1, $2, timestamp '1900-01-01' + $3 * interval '1 day') $$;

-- A date compared with a text (MIN(HIRED_DATE) <= @year + '-01-01' of the 1721-A2 list): T-SQL converts the text to the date.
CREATE FUNCTION tsql_ts_le_text(timestamp, text) RETURNS boolean LANGUAGE sql IMMUTABLE STRICT AS $$ SELECT $1 <= $2::timestamp $$;
CREATE OPERATOR <= (LEFTARG = timestamp, RIGHTARG = text, FUNCTION = tsql_ts_le_text);

-- DATEDIFF(m, 0, d) with the integer date 0 and a date (the first of a month as Indonesia's Pendaftaran_Tenaga_Kerja
-- takes it, DATEADD(m, DATEDIFF(m, 0, CAST(@d AS date)) + 1, 0)): T-SQL reads the integer as days after 1900-01-01.
CREATE FUNCTION datediff(text, integer, timestamp) RETURNS integer LANGUAGE sql IMMUTABLE STRICT AS $$ SELECT datediff($1, timestamp '1900-01-01' + $2 * interval '1 day', $3) $$;
-- DATEADD on a string date (DATEADD(month, 1, '20260101')): the string is the date (without this the (.., timestamp)
-- and (.., integer) forms tie).
CREATE FUNCTION dateadd(text, numeric, text) RETURNS timestamp LANGUAGE sql IMMUTABLE STRICT AS $$ SELECT dateadd($1, $2, $3::timestamp) $$;
-- A date compared (=) with an integer (ISNULL(TERMINATION_DATE, 0) = 0 of the labour survey): T-SQL reads the integer
-- as days after 1900-01-01.
CREATE FUNCTION tsql_ts_eq_int(timestamp, integer) RETURNS boolean LANGUAGE sql IMMUTABLE STRICT AS $$ SELECT $1 = timestamp '1900-01-01' + $2 * interval '1 day' $$;
CREATE OPERATOR = (LEFTARG = timestamp, RIGHTARG = integer, FUNCTION = tsql_ts_eq_int);
-- text compared (>) with an integer (SUBSTRING(@PERIOD,1,4)>2018 of the Malaysian PCB detail computation): T-SQL
-- converts the text to the integer.
CREATE FUNCTION tsql_text_gt_int(text, integer) RETURNS boolean LANGUAGE sql IMMUTABLE STRICT AS $$ SELECT $1::integer > $2 $$;
CREATE OPERATOR > (LEFTARG = text, RIGHTARG = integer, FUNCTION = tsql_text_gt_int);
-- text compared (<) with an integer (SUBSTRING(@PERIOD,1,4)<2019 of the same computation's K2 value): likewise.
CREATE FUNCTION tsql_text_lt_int(text, integer) RETURNS boolean LANGUAGE sql IMMUTABLE STRICT AS $$ SELECT $1::integer < $2 $$;
CREATE OPERATOR < (LEFTARG = text, RIGHTARG = integer, FUNCTION = tsql_text_lt_int);

-- LEFT of a number compared with a number (LEFT(202601,4) <= YEAR(LAST_PAYMENT_DATE), PayrollAdapter.GetEmployeeInQuery):
-- T-SQL takes the number's text, then converts that text back to compare it with the number.
CREATE FUNCTION left(integer, integer) RETURNS text LANGUAGE sql IMMUTABLE STRICT AS $$ SELECT left($1::text, $2) $$;
CREATE FUNCTION tsql_text_le_int(text, integer) RETURNS boolean LANGUAGE sql IMMUTABLE STRICT AS $$ SELECT $1::integer <= $2 $$;
CREATE OPERATOR <= (LEFTARG = text, RIGHTARG = integer, FUNCTION = tsql_text_le_int);

-- A text operand of + - * / with a number (EL1.MONTH = EL2.MONTH + 1 and ES.LEN_OF_SVS_MTH/12 on nvarchar months, a
-- yyyymm text - 202601 of the CPF return report, a float times PAYGROUPMASTER's nvarchar hours, 12-RIGHT(PERIOD,2) of
-- the customers' CPF max summary): T-SQL converts the text to the number's type, which precedes text, and computes in
-- that type (an integer division stays integer).
DO $$
DECLARE n text; o record;
BEGIN
    FOREACH n IN ARRAY ARRAY['integer', 'bigint', 'numeric', 'double precision'] LOOP
        FOR o IN SELECT * FROM (VALUES ('+', 'plus'), ('-', 'minus'), ('*', 'mul'), ('/', 'div')) v(op, name) LOOP
            EXECUTE format('CREATE FUNCTION tsql_text_%s_num(text, %s) RETURNS %s LANGUAGE sql IMMUTABLE STRICT AS $f$ SELECT $1::%s %s $2 $f$', o.name, n, n, n, o.op);
            EXECUTE format('CREATE OPERATOR %s (LEFTARG = text, RIGHTARG = %s, FUNCTION = tsql_text_%s_num)', o.op, n, o.name);
            EXECUTE format('CREATE FUNCTION tsql_num_%s_text(%s, text) RETURNS %s LANGUAGE sql IMMUTABLE STRICT AS $f$ SELECT $1 %s $2::%s $f$', o.name, n, n, o.op, n);
            EXECUTE format('CREATE OPERATOR %s (LEFTARG = %s, RIGHTARG = text, FUNCTION = tsql_num_%s_text)', o.op, n, o.name);
        END LOOP;
    END LOOP;
END $$;
