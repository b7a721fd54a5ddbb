#!/usr/bin/env python3
"""Stand-in for IRAS's employment income API and its CorpPass sign-in (IRAS's servers can't be reached here).

Listens on 127.0.0.1 (port 8790, or the first argument) and answers the calls the IRAS module makes, from what
it is sent; IRASAPI_SETUP names these addresses (API_URL, API_URL_CORPPASS, CORPPASS_*):
- POST .../submit (the AIS submission, 005 IrasApiBAL.callWebAPI): needs the x-ibm-client-id and
  x-ibm-client-secret headers (and access_token, issued below, on the CorpPass path .../EmpIncomeRecords/submit);
  reads the JSON body, counts the records of each form it holds and answers {"returnCode": "10", "data": {...},
  "info": {"message": ...}}; "validateOnly": true only validates. A body that is no JSON object, or a missing
  header, gets returnCode "30" with the reason.
- GET /corppass/register/<id> (Corppass.Register): notes the sign-in request <id>.
- GET /corppass/url/<id> (Corppass.GetCorpPassUrl, needs the client headers): {"data": {"url": the sign-in page}}.
- GET /corppass/login/<id>: the sign-in page a user opens; opening it signs the request in.
- GET /corppass/token/<id> (Corppass.GetToken): {"data": {"token": ...}} once <id> is signed in, else token "".
- GET /status/<reference>: the submission kept under that reference.
The APEX gateway's CorpPass sign-in and the MOM OED submission (008 ApexAPIBuilder; IRASAPI_SETUP APEX_*):
- GET /apex/corppass/login/<guid>/<module>: the sign-in page a user opens; opening it signs <guid> in.
- GET /apex/corppass/token/<guid>: the token of <guid> as plain text once signed in, else an empty answer.
- POST /apex/<api>/submit: needs "Authorization: Bearer <a signed-in token>" and x-apex-apikey; reads the JSON body
  (an OED batch: uen, batchID, currentBatch, oedData) and answers {"statusCode": "00", "Info": {"message": ...}};
  otherwise statusCode "401" or "400" with msgError.
"""
import hashlib
import json
import re
import sys
import threading
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

PORT = int(sys.argv[1]) if len(sys.argv) > 1 else 8790
lock = threading.Lock()
requests = {}      # CorpPass sign-in id -> {'signed': bool, 'token': str}
submissions = {}   # reference -> answer


def count_records(node):
    """Counts the records of each form in a submission body: every list of objects, by its key; of a text input
    (inputType TEXT, the forms' fixed-width lines in ir8aInput, ...) the detail lines (record type 1) of each form."""
    counts = {}
    if isinstance(node, dict) and str(node.get('inputType', '')).upper() == 'TEXT':
        for k, v in node.items():
            if k.endswith('Input') and isinstance(v, str):
                counts[k] = sum(1 for line in re.split(r'\r?\n|\\r\\n|\\n', v) if line.startswith('1'))
        return counts

    def walk(value, key):
        if isinstance(value, dict):
            for k, v in value.items():
                walk(v, k)
        elif isinstance(value, list):
            if value and all(isinstance(x, dict) for x in value):
                counts[key] = counts.get(key, 0) + len(value)
            for x in value:
                walk(x, key)
    walk(node, 'body')
    return counts


class Handler(BaseHTTPRequestHandler):
    def answer(self, code, obj, content_type='application/json'):
        body = obj.encode() if isinstance(obj, str) else json.dumps(obj).encode()
        self.send_response(code)
        self.send_header('Content-Type', content_type)
        self.send_header('Content-Length', str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def client_ok(self):
        return bool(self.headers.get('x-ibm-client-id')) and bool(self.headers.get('x-ibm-client-secret'))

    def do_GET(self):
        parts = [p for p in self.path.split('?')[0].split('/') if p]
        if len(parts) >= 4 and parts[:2] == ['apex', 'corppass']:
            with lock:
                req = requests.setdefault('apex:' + parts[3], {'signed': False, 'token': ''})
                if parts[2] == 'login':
                    req['signed'] = True
                    req['token'] = hashlib.sha256(('apex:' + parts[3]).encode()).hexdigest()
                    return self.answer(200, '<html><body>CorpPass sign-in of %s done. You may close this window.</body></html>'
                                       % parts[3], 'text/html')
                if parts[2] == 'token':
                    return self.answer(200, req['token'] if req['signed'] else '', 'text/plain')
        if len(parts) == 3 and parts[0] == 'corppass':
            kind, rid = parts[1], parts[2]
            with lock:
                if kind == 'register':
                    requests.setdefault(rid, {'signed': False, 'token': ''})
                    return self.answer(200, {'data': {'id': rid, 'registered': True}})
                if kind == 'url':
                    if not self.client_ok():
                        return self.answer(401, {'data': None, 'info': {'message': 'client id and secret required'}})
                    requests.setdefault(rid, {'signed': False, 'token': ''})
                    host = self.headers.get('Host', '127.0.0.1:%d' % PORT)
                    return self.answer(200, {'data': {'url': 'http://%s/corppass/login/%s' % (host, rid)}})
                if kind == 'login':
                    req = requests.setdefault(rid, {'signed': False, 'token': ''})
                    req['signed'] = True
                    req['token'] = hashlib.sha256(('corppass:' + rid).encode()).hexdigest()
                    return self.answer(200, '<html><body>CorpPass sign-in of request %s done. '
                                            'You may close this window.</body></html>' % rid, 'text/html')
                if kind == 'token':
                    req = requests.get(rid)
                    return self.answer(200, {'data': {'token': req['token'] if req and req['signed'] else ''}})
        if len(parts) == 2 and parts[0] == 'status':
            with lock:
                found = submissions.get(parts[1])
            if found is None:
                return self.answer(404, {'returnCode': '30', 'info': {'message': 'no submission ' + parts[1]}})
            return self.answer(200, found)
        self.answer(404, {'returnCode': '30', 'info': {'message': 'no such call: ' + self.path}})

    def do_POST(self):
        length = int(self.headers.get('Content-Length') or 0)
        raw = self.rfile.read(length).decode('utf-8', 'replace')
        if self.path.startswith('/apex/') and self.path.split('?')[0].endswith('/submit'):
            return self.apex_submit(raw)
        if not self.path.split('?')[0].lower().endswith('/submit'):
            return self.answer(404, {'returnCode': '30', 'info': {'message': 'no such call: ' + self.path}})
        if not self.client_ok():
            return self.answer(401, {'returnCode': '30', 'info': {'message': 'x-ibm-client-id and x-ibm-client-secret required'}})
        corppass = 'empincomerecords' in self.path.lower()
        if corppass:
            token = self.headers.get('access_token', '')
            with lock:
                known = any(r['token'] == token and r['signed'] for r in requests.values())
            if not token or not known:
                return self.answer(401, {'returnCode': '30', 'info': {'message': 'CorpPass access token missing or not signed in'}})
        try:
            body = json.loads(raw)
            if not isinstance(body, dict):
                raise ValueError('the body is not a JSON object')
        except ValueError as e:
            return self.answer(400, {'returnCode': '30', 'info': {'message': 'invalid JSON: %s' % e}})
        counts = count_records(body)
        validate_only = str(body.get('validateOnly', '')).lower() in ('true', '1', 'y')
        reference = hashlib.sha1(raw.encode()).hexdigest()[:16].upper()
        result = {'returnCode': '10',
                  'data': {'submissionReference': reference, 'validateOnly': validate_only,
                           'recordCounts': counts, 'totalRecords': sum(counts.values())},
                  'info': {'message': ('validated' if validate_only else 'submitted') +
                           ' %d record(s)' % sum(counts.values())}}
        with lock:
            submissions[reference] = result
        self.answer(200, result)

    def apex_submit(self, raw):
        auth = self.headers.get('Authorization', '')
        token = auth[len('Bearer '):] if auth.startswith('Bearer ') else ''
        with lock:
            known = any(r['token'] == token and r['signed'] for r in requests.values())
        if not known or not self.headers.get('x-apex-apikey'):
            return self.answer(401, {'statusCode': '401', 'msgError': 'CorpPass token not signed in, or API key missing'})
        try:
            body = json.loads(raw)
            records = len(body['oedData'])
        except (ValueError, KeyError, TypeError) as e:
            return self.answer(400, {'statusCode': '400', 'msgError': 'invalid OED batch: %s' % e})
        self.answer(200, {'statusCode': '00', 'Info': {'message': 'received %d OED record(s) of UEN %s, batch %s of %s'
                                                         % (records, body.get('uen', ''), body.get('currentBatch', ''),
                                                            body.get('totalBatches', ''))}})

    def log_message(self, fmt, *args):
        sys.stderr.write('%s %s\n' % (self.address_string(), fmt % args))


if __name__ == '__main__':
    ThreadingHTTPServer(('127.0.0.1', PORT), Handler).serve_forever()
