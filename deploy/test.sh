#!/usr/bin/env bash
# 构建全部并运行全部测试：先启动 PostgreSQL(本项目自己的角色与数据库)和站点
set -e
cd "$(dirname "$0")/.."
ver=$(ls /usr/lib/postgresql | sort -n | tail -1)
pg_lsclusters -h | grep -q . || pg_createcluster "$ver" main
pg_ctlcluster "$ver" main start 2>/dev/null || true
sql() { su postgres -c "psql -qtA $1 -c \"$2\""; }
[ "$(sql postgres "select 1 from pg_roles where rolname='galvatra'")" = 1 ] || sql postgres "create role galvatra login password 'galvatra'"
[ "$(sql postgres "select 1 from pg_database where datname='galvatra'")" = 1 ] || su postgres -c "createdb -O galvatra galvatra"
# SQL Server 比较整数列与字符串参数时隐式转换，PostgreSQL 照此设置
[ "$(sql galvatra "select 1 from pg_cast where castsource='text'::regtype and casttarget='int'::regtype")" = 1 ] ||
    sql galvatra "create cast (text as integer) with inout as implicit"
# 域名查询的测试用名
grep -q " getcityip.example.com" /etc/hosts || echo "127.0.0.2 getcityip.example.com" >> /etc/hosts
dotnet build GetCityIP.slnx -nologo -v q
bash deploy/start.sh
dotnet test GetCityIP.slnx --no-build -nologo
