#!/usr/bin/env bash
# 构建并在 127.0.0.1:8080 启动站点：fastcgi-mono-server4 运行 GetCityIP/src，前面是 nginx
set -e
cd "$(dirname "$0")/.."
dotnet build GetCityIP/GetCityIP.csproj -nologo -v q
pkill -f "fastcgi-mono-server4.*getcityip" || true
while pgrep -f "fastcgi-mono-server4.*getcityip" >/dev/null; do sleep 0.2; done
[ -f /tmp/getcityip-nginx.pid ] && nginx -c "$PWD/deploy/nginx.conf" -s stop 2>/dev/null || true
MONO_IOMAP=all nohup fastcgi-mono-server4 /applications=/:"$PWD/GetCityIP/src" /socket=tcp:127.0.0.1:9000 \
    /name=getcityip >/tmp/getcityip-fastcgi.log 2>&1 &
nginx -c "$PWD/deploy/nginx.conf"
for i in $(seq 60); do curl -sf -o /dev/null http://127.0.0.1:8080/GetIP/Default.aspx && break; sleep 1; done
echo "Site: http://127.0.0.1:8080/Default.aspx"
