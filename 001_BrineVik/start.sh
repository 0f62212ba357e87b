#!/bin/sh
# Serves the web app (site/, built into site/bin by `dotnet build 001_BrineVik/BrineVik.csproj`)
# with fastcgi-mono-server4 behind nginx on 127.0.0.1.
#   start.sh start   starts both (port: BRINEVIK_PORT, default 8080; the FastCGI port:
#                    BRINEVIK_FCGI_PORT, default port+1) and waits until the site answers;
#                    the programs the site starts get its own Xvfb display
#   start.sh stop    ends both, and the Xvfb
# The generated nginx conf, pid files and logs live in BRINEVIK_RUN (default /tmp/brinevik-<port>).
set -e
here=$(cd "$(dirname "$0")" && pwd)
site="$here/site"
port=${BRINEVIK_PORT:-8080}
fport=${BRINEVIK_FCGI_PORT:-$((port + 1))}
run=${BRINEVIK_RUN:-/tmp/brinevik-$port}
export MONO_IOMAP=all

stop() {
  if [ -f "$run/nginx.pid" ]; then kill "$(cat "$run/nginx.pid")" 2>/dev/null || true; rm -f "$run/nginx.pid"; fi
  if [ -f "$run/mono.pid" ]; then kill "$(cat "$run/mono.pid")" 2>/dev/null || true; rm -f "$run/mono.pid"; fi
  if [ -f "$run/xvfb.pid" ]; then kill "$(cat "$run/xvfb.pid")" 2>/dev/null || true; rm -f "$run/xvfb.pid"; fi
}

start() {
  stop
  mkdir -p "$run/tmp"
  user=""
  [ "$(id -u)" = 0 ] && user="user root;"
  cat > "$run/nginx.conf" <<CONF
$user
daemon on;
worker_processes 1;
pid $run/nginx.pid;
error_log $run/nginx-error.log;
events { worker_connections 64; }
http {
  access_log $run/nginx-access.log;
  client_body_temp_path $run/tmp/body;
  fastcgi_temp_path $run/tmp/fastcgi;
  proxy_temp_path $run/tmp/proxy;
  uwsgi_temp_path $run/tmp/uwsgi;
  scgi_temp_path $run/tmp/scgi;
  client_max_body_size 100m;
  server {
    listen 127.0.0.1:$port;
    server_name 127.0.0.1;
    root $site;
    # the first page offered is the login
    location = / { rewrite ^ /BrineVik/GstLogin.aspx last; }
    # App_Data is not served, as under IIS (the pages keep their logs and posted data there)
    location ~* ^/app_data/ { return 404; }
    location / {
      include /etc/nginx/fastcgi_params;
      fastcgi_param PATH_INFO "";
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
      fastcgi_read_timeout 600s;
      fastcgi_pass 127.0.0.1:$fport;
    }
  }
}
CONF
  # The WinForms program the site starts (GSTRDownloader) needs a display: the site's own Xvfb.
  rm -f "$run/display"
  nohup Xvfb -displayfd 3 -nolisten tcp 3>"$run/display" > "$run/xvfb.log" 2>&1 &
  echo $! > "$run/xvfb.pid"
  i=0
  while [ ! -s "$run/display" ] && [ $i -lt 100 ]; do i=$((i + 1)); sleep 0.1; done
  export DISPLAY=":$(cat "$run/display")"
  nohup fastcgi-mono-server4 /applications=/:"$site" /socket=tcp:127.0.0.1:"$fport" \
    /logfile="$run/mono.log" /loglevels=Standard > "$run/mono.out" 2>&1 &
  echo $! > "$run/mono.pid"
  nginx -c "$run/nginx.conf" -p "$run" -e "$run/nginx-error.log"
  i=0
  while [ $i -lt 120 ]; do
    code=$(curl -s -o /dev/null -w '%{http_code}' "http://127.0.0.1:$port/" || true)
    if [ "$code" != 000 ] && [ "$code" != 502 ] && [ "$code" != 504 ]; then
      echo "BrineVik: http://127.0.0.1:$port/"; return 0
    fi
    i=$((i + 1)); sleep 1
  done
  echo "BrineVik: no answer on port $port (see $run)" >&2; return 1
}

case "$1" in
  start) start ;;
  stop) stop ;;
  *) echo "usage: $0 start|stop" >&2; exit 2 ;;
esac
