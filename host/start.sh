#!/usr/bin/env bash
# Starts the program on 127.0.0.1, in order: the SQL Server stand-in (127.0.0.1,1433), the WCF service layer
# (host/services-start.sh, 127.0.0.1:8733), then the web applications under fastcgi-mono-server4 behind nginx
# (http://127.0.0.1:8080/ePayroll/, sign-in at /ePayroll/Login.aspx). Stop with host/stop.sh.
set -euo pipefail
cd "$(dirname "$0")/.."
root=$PWD
dotnet build Lorrerex.ePayroll.sln -nologo -v:q
mkdir -p host/run/tmp
export MONO_IOMAP=all
# the site has one web.config lookup per folder of pages, more than Mono's default cache of 100 holds
export MONO_ASPNET_WEBCONFIG_CACHESIZE=5000
host/stop.sh >/dev/null 2>&1 || true
stubs/SqlServer/run.sh
host/services-start.sh
# The PDF callers look for the library at ~/ePayroll/bin/ under the site's root.
site=$root/019_LorrerexeSolutionePayroll/src
mkdir -p "$site/ePayroll/bin"
cp "$site/bin/DebenuPDFLibrary64DLL0911.dll" "$site/ePayroll/bin/"
# The e-mail pages keep their texts at ~/ePayroll/Upload/ and make its folders as the site's /ePayroll/Upload/:
# both are the application's one Upload folder.
ln -sfn ../Upload "$site/ePayroll/Upload"
# The export/import run keeps its transfer files in ~/Upload/MassTranfer.
mkdir -p "$site/Upload/MassTranfer"
# The older e-document page writes a file it sends to ~/Upload/eDocument/ first.
mkdir -p "$site/Upload/eDocument"
# The mail merge keeps its previews and each employee's letter (PDF) in ~/ePayroll/MailMerge/MailExcelTemplate.
mkdir -p "$site/ePayroll/MailMerge/MailExcelTemplate"
# My Reports' send writes the report it mails to ~/ePayroll/MyReport/ExportTemp first.
mkdir -p "$site/ePayroll/MyReport/ExportTemp"
# The payslip and mail-merge e-mails go by SMTP to the server their settings name (web.config SMTPServer,
# E_SETUP0 smtp_port): Debian's python3-aiosmtpd receives them on 127.0.0.1:2525 and keeps each message as a
# file of the Maildir host/run/mail.
mkdir -p host/run/mail/cur host/run/mail/new host/run/mail/tmp
nohup /usr/bin/python3 -m aiosmtpd -n -l 127.0.0.1:2525 -c aiosmtpd.handlers.Mailbox "$root/host/run/mail" \
    >host/run/smtp.out 2>&1 &
echo $! >host/run/smtp.pid
# The export/import run's file transfer (ExportImport Run) goes by SFTP to Debian's openssh-server on
# 127.0.0.1:22 (host/sftp/sshd_config, its host key made under host/run/sftp); the files land in the home folder of
# the user epsftp (password ePayroll#2026), the login the company's SFTP_CREDENTIAL_SETTING rows name.
mkdir -p /run/sshd host/run/sftp
[ -f host/run/sftp/ssh_host_ed25519_key ] || ssh-keygen -q -t ed25519 -N '' -f host/run/sftp/ssh_host_ed25519_key
id epsftp >/dev/null 2>&1 || useradd -m -s /bin/sh epsftp
echo 'epsftp:ePayroll#2026' | chpasswd
/usr/sbin/sshd -f "$root/host/sftp/sshd_config" -h "$root/host/run/sftp/ssh_host_ed25519_key" -o PidFile="$root/host/run/sftp.pid"
# The IRAS API and its CorpPass sign-in (IRASAPI_SETUP's addresses) are outside servers: stubs/IrasApi answers
# their calls on 127.0.0.1:8790.
nohup /usr/bin/python3 "$root/stubs/IrasApi/server.py" 8790 >host/run/irasapi.out 2>&1 &
echo $! >host/run/irasapi.pid
# The customers' own web APIs (ReportFlex ApiPayHistory, CustomizeReport ApiPayrollSubmission): stubs/CustomerApi on 127.0.0.1:8791.
nohup /usr/bin/python3 "$root/stubs/CustomerApi/server.py" 8791 >host/run/customerapi.out 2>&1 &
echo $! >host/run/customerapi.pid
apps="/ePayroll:$site"
# The employee self-service portals, each a web application of its own beside /ePayroll: PaySlip (030's src,
# pages of 031) and IRAS (027's src, pages of 028).
apps="$apps,/ePaySlip:$root/030_LorrerexSolutionPaySlipWeb/src,/eIRAS:$root/027_LorrerexSolutionIrasWeb/src"
# A page that builds an OleDbConnection (not implemented by Mono) leaves one whose finalizer throws: Mono's legacy
# unhandled-exception policy (in the runtime config it reads, MONO_CONFIG) keeps that from ending the whole site.
sed 's|</configuration>|<legacyUnhandledExceptionPolicy enabled="1"/></configuration>|' /etc/mono/config >host/run/mono.config
MONO_CONFIG=$root/host/run/mono.config nohup fastcgi-mono-server4 /applications="$apps" /socket=tcp:127.0.0.1:9000 \
    /logfile="$root/host/run/fastcgi.log" >host/run/fastcgi.out 2>&1 &
echo $! >host/run/fastcgi.pid
nginx -p "$root/host/" -c nginx.conf
for i in $(seq 1 60); do
    curl -sf -o /dev/null --max-time 60 http://127.0.0.1:8080/ePayroll/Login.aspx && break
    sleep 1
done
echo "Serving http://127.0.0.1:8080/ePayroll/Login.aspx, the portals http://127.0.0.1:8080/ePaySlip/Login.aspx and http://127.0.0.1:8080/eIRAS/Login.aspx (stop with host/stop.sh)"
