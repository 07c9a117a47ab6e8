#!/bin/bash
# Starts the site in src/ under fastcgi-mono-server4 behind nginx, both on 127.0.0.1.
# nginx listens on PORT (default 8080), the FastCGI server on PORT+1. Build first: dotnet build src
cd "$(dirname "$0")/src" || exit 1
PORT=${PORT:-8080}
mkdir -p App_Data images/products images/Categories
[ -f App_Data/Howdy.db ] || sqlite3 App_Data/Howdy.db < Models/Howdy.sql || exit 1
run=$(mktemp -d)
cat > "$run/nginx.conf" <<CONF
daemon off; pid $run/nginx.pid; error_log stderr;
events {}
http {
  access_log off;
  client_body_temp_path $run/body; fastcgi_temp_path $run/fastcgi; proxy_temp_path $run/proxy; uwsgi_temp_path $run/uwsgi; scgi_temp_path $run/scgi;
  server {
    listen 127.0.0.1:$PORT;
    root $PWD;
    client_max_body_size 20m;
    location / {
      include /etc/nginx/fastcgi.conf;
      fastcgi_param PATH_INFO "";
      fastcgi_pass 127.0.0.1:$((PORT + 1));
    }
  }
}
CONF
trap 'kill $(jobs -p)' EXIT
fastcgi-mono-server4 /applications=/:. /socket=tcp:127.0.0.1:$((PORT + 1)) &
nginx -c "$run/nginx.conf" &
wait
