#!/usr/bin/env bash
# Builds the grid library, puts it in this site's bin and serves the site with
# fastcgi-mono-server4 behind nginx on 127.0.0.1 (PORT, default 8080). Ctrl-C stops both.
set -e
here=$(cd "$(dirname "$0")" && pwd)
port=${PORT:-8080}
fcgi=${FCGI_PORT:-9001}
run=$(mktemp -d)
dotnet build "$here/../../ObneLin.UI.WebControls" -c Release -o "$run/build" >"$run/build.log" || { cat "$run/build.log"; exit 1; }
mkdir -p "$here/bin"
cp "$run/build/ObneLin.UI.WebControls.dll" "$here/bin/"
cat >"$run/nginx.conf" <<CONF
daemon off;
pid $run/nginx.pid;
error_log $run/error.log;
events {}
http {
    access_log off;
    client_body_temp_path $run/body;
    fastcgi_temp_path $run/fastcgi;
    server {
        listen 127.0.0.1:$port;
        root $here;
        location / {
            index Default.aspx;
            fastcgi_index Default.aspx;
            fastcgi_pass 127.0.0.1:$fcgi;
            include /etc/nginx/fastcgi_params;
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
            fastcgi_param PATH_INFO "";
        }
    }
}
CONF
export MONO_IOMAP=all
fastcgi-mono-server4 /applications=/:"$here"/ /socket=tcp:127.0.0.1:$fcgi >"$run/fastcgi.log" 2>&1 &
fpid=$!
nginx -c "$run/nginx.conf" -p "$run" &
npid=$!
trap 'kill $fpid $npid 2>/dev/null' EXIT INT TERM
echo "SmartGrid example: http://127.0.0.1:$port/Default.aspx"
wait
