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
CREATE FUNCTION tsql_adddays(timestamp, numeric) RETURNS timestamp LANGUAGE sql IMMUTABLE STRICT AS $$ SELECT $1 + $2 * interval '1 day' $$;
CREATE FUNCTION tsql_subdays(timestamp, numeric) RETURNS timestamp LANGUAGE sql IMMUTABLE STRICT AS $$ SELECT $1 - $2 * interval '1 day' $$;
CREATE OPERATOR + (LEFTARG = timestamp, RIGHTARG = numeric, FUNCTION = tsql_adddays);
CREATE OPERATOR - (LEFTARG = timestamp, RIGHTARG = numeric, FUNCTION = tsql_subdays);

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
CREATE FUNCTION object_id(name text, type text DEFAULT NULL) RETURNS integer LANGUAGE sql STABLE AS $$
    SELECT COALESCE(to_regclass(quote_ident(n))::oid, to_regclass(n)::oid,
                    (SELECT min(p.oid) FROM pg_proc p WHERE p.proname = n))::integer
    FROM (SELECT lower(replace(replace(regexp_replace(name, '^(tempdb)?\.?(dbo)?\.', '', 'i'), '[', ''), ']', '')) AS n) x $$;

CREATE FUNCTION len(text) RETURNS integer LANGUAGE sql IMMUTABLE STRICT AS $$ SELECT length(rtrim($1)) $$;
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
CREATE FUNCTION datepart(text, timestamp) RETURNS integer LANGUAGE sql IMMUTABLE STRICT AS $$
    SELECT CASE tsql_part($1) WHEN 'dow' THEN extract(dow FROM $2) + 1 ELSE date_part(tsql_part($1), $2) END::integer $$;
CREATE FUNCTION datename(text, timestamp) RETURNS text LANGUAGE sql IMMUTABLE STRICT AS $$
    SELECT CASE tsql_part($1) WHEN 'month' THEN trim(to_char($2, 'Month')) WHEN 'dow' THEN trim(to_char($2, 'Day'))
        ELSE datepart($1, $2)::text END $$;
CREATE FUNCTION year(timestamp) RETURNS integer LANGUAGE sql IMMUTABLE STRICT AS $$ SELECT extract(year FROM $1)::integer $$;
CREATE FUNCTION month(timestamp) RETURNS integer LANGUAGE sql IMMUTABLE STRICT AS $$ SELECT extract(month FROM $1)::integer $$;
CREATE FUNCTION day(timestamp) RETURNS integer LANGUAGE sql IMMUTABLE STRICT AS $$ SELECT extract(day FROM $1)::integer $$;
CREATE FUNCTION eomonth(timestamp, integer DEFAULT 0) RETURNS timestamp LANGUAGE sql IMMUTABLE STRICT AS $$
    SELECT (date_trunc('month', $1) + ($2 + 1) * interval '1 month' - interval '1 day')::timestamp $$;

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
CREATE FUNCTION tsql_todate(text, integer) RETURNS timestamp LANGUAGE sql IMMUTABLE STRICT AS $$
    SELECT CASE $2 % 100 WHEN 3 THEN to_timestamp($1, 'DD/MM/YYYY HH24:MI:SS') WHEN 4 THEN to_timestamp($1, 'DD.MM.YYYY')
        WHEN 5 THEN to_timestamp($1, 'DD-MM-YYYY') WHEN 1 THEN to_timestamp($1, 'MM/DD/YYYY HH24:MI:SS')
        WHEN 12 THEN to_timestamp($1, 'YYYYMMDD') ELSE $1::timestamp END::timestamp $$;
