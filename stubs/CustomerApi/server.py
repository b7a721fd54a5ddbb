#!/usr/bin/env python3
"""Stand-in for the customers' own web APIs that two ReportFlex pages post to (those servers can't be reached here).

Listens on 127.0.0.1 (port 8791, or the first argument) and answers from what it is sent:
- POST /payhistory (ReportFlex/ApiPayHistory, the address, vendor id and key of WEBAPIKEY url/vendor-id/authorization):
  needs the vendor-id header and "authorization: Bearer <key>", reads the JSON body {"salary": [...]} and answers
  {"status": "200", "message": "<n> salary records of <employees> received"}; a missing header or a body without
  a salary list gets status 401 or 400 with the reason.
- POST /totalsalary (CustomizeReport/ApiPayrollSubmission, the CYVEFEN TotalSalary row of WEB_API_SETUP): needs the
  Authorization header and a JSON object with Company, Department, Period and Amount; answers {"message": ...};
  else {"error": {"message": reason}} with status 400 or 401.
"""
import json
import sys
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

PORT = int(sys.argv[1]) if len(sys.argv) > 1 else 8791


class Handler(BaseHTTPRequestHandler):
    def answer(self, code, body):
        data = json.dumps(body).encode('utf-8')
        self.send_response(code)
        self.send_header('Content-Type', 'application/json')
        self.send_header('Content-Length', str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def body(self):
        raw = self.rfile.read(int(self.headers.get('Content-Length') or 0))
        try:
            return json.loads(raw.decode('utf-8-sig') or 'null')
        except ValueError:
            return None

    def do_POST(self):
        path = self.path.split('?')[0].rstrip('/')
        if path.endswith('/payhistory'):
            self.pay_history()
        elif path.endswith('/totalsalary'):
            self.total_salary()
        else:
            self.answer(404, {'status': '404', 'message': 'No API at ' + self.path})

    def pay_history(self):
        auth = self.headers.get('authorization') or ''
        if not self.headers.get('vendor-id') or not auth.startswith('Bearer ') or not auth[7:].strip():
            return self.answer(401, {'status': '401', 'message': 'vendor-id or authorization header missing'})
        body = self.body()
        salary = body.get('salary') if isinstance(body, dict) else None
        if not isinstance(salary, list):
            return self.answer(400, {'status': '400', 'message': 'The body holds no salary list'})
        employees = sorted({str(s.get('EmployeeCode')) for s in salary if isinstance(s, dict)})
        self.answer(200, {'status': '200', 'message': '%d salary records of %s received' % (len(salary), ','.join(employees))})

    def total_salary(self):
        if not (self.headers.get('Authorization') or '').strip():
            return self.answer(401, {'error': {'message': 'Authorization header missing'}})
        body = self.body()
        missing = [k for k in ('Company', 'Department', 'Period', 'Amount') if not isinstance(body, dict) or body.get(k) in (None, '')]
        if missing:
            return self.answer(400, {'error': {'message': 'Missing ' + ', '.join(missing)}})
        self.answer(200, {'message': 'Total salary %s of department %s, period %s received' % (body['Amount'], body['Department'], body['Period'])})

    def log_message(self, fmt, *args):
        sys.stderr.write('%s %s\n' % (self.address_string(), fmt % args))


if __name__ == '__main__':
    ThreadingHTTPServer(('127.0.0.1', PORT), Handler).serve_forever()
