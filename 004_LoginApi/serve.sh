#!/usr/bin/env bash
# 本机运行 LoginApi：Mono FastCGI 服务 + nginx，监听 127.0.0.1:5566
#   ./serve.sh        编译并启动
#   ./serve.sh stop   停止
set -e
here=$(cd "$(dirname "$0")" && pwd)
run=${TMPDIR:-/tmp}/loginapi
mkdir -p "$run"

stop() {
    [ -f "$run/nginx.pid" ] && kill "$(cat "$run/nginx.pid")" 2>/dev/null || true
    [ -f "$run/fastcgi.pid" ] && kill "$(cat "$run/fastcgi.pid")" 2>/dev/null || true
    rm -f "$run/nginx.pid" "$run/fastcgi.pid"
}

if [ "$1" = "stop" ]; then
    stop
    exit 0
fi
stop

dotnet build "$here/src/LoginApi.csproj" -nologo -v q

MONO_IOMAP=all nohup fastcgi-mono-server4 /applications=/:"$here/src" /socket=tcp:127.0.0.1:9566 \
    > "$run/fastcgi.log" 2>&1 &
echo $! > "$run/fastcgi.pid"

cat > "$run/nginx.conf" <<CONF
pid $run/nginx.pid;
error_log $run/error.log;
events {}
http {
    access_log off;
    client_body_temp_path $run/body;
    client_max_body_size 50m;
    server {
        listen 127.0.0.1:5566;
        root $here/src;
        location / {
            include /etc/nginx/fastcgi_params;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
            fastcgi_pass 127.0.0.1:9566;
        }
    }
}
CONF
nginx -c "$run/nginx.conf" -p "$run"
echo "LoginApi: http://127.0.0.1:5566/api/Print"
