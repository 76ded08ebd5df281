// Loads the sample catalogue (sample/<Class>.json, files in sample/files) into Parse, only when
// the server holds no FC_Category record. Env: PARSE_SERVER_URL, PARSE_MASTER_KEY.
const fs = require('fs');
const path = require('path');

const server = (process.env.PARSE_SERVER_URL ||
  `http://127.0.0.1:${process.env.PARSE_PORT || 1337}/parse/`).replace(/\/?$/, '/');
const headers = {
  'X-Parse-Application-Id': 'YOUR_PARSE_DEV_APP_ID',
  'X-Parse-Master-Key': process.env.PARSE_MASTER_KEY || 'local-master-key',
};
const sampleDir = path.join(__dirname, 'sample');
const mimeTypes = { '.png': 'image/png', '.jpg': 'image/jpeg', '.jpeg': 'image/jpeg' };

async function call(method, route, body, contentType = 'application/json') {
  const res = await fetch(server + route, {
    method, body, headers: { ...headers, 'Content-Type': contentType },
  });
  const json = await res.json();
  if (!res.ok) throw new Error(`${method} ${route}: ${res.status} ${JSON.stringify(json)}`);
  return json;
}

async function main() {
  const { results } = await call('GET', 'classes/FC_Category?limit=1');
  if (results.length) {
    console.log('load.js: sample catalogue already loaded');
    return;
  }
  // FC_Category goes last, so that it marks a complete load.
  const classes = fs.readdirSync(sampleDir).filter(f => f.endsWith('.json'))
    .map(f => f.slice(0, -5)).sort((a, b) =>
      (a === 'FC_Category') - (b === 'FC_Category') || a.localeCompare(b));
  const uploaded = {}; // sample file name -> { name, url } returned by Parse
  for (const cls of classes) {
    await call('DELETE', `purge/${cls}`).catch(() => {}); // leftovers of an interrupted load
    const rows = JSON.parse(fs.readFileSync(path.join(sampleDir, `${cls}.json`), 'utf8'));
    for (const row of rows) {
      for (const [key, value] of Object.entries(row)) {
        if (value && value.__type === 'File') {
          if (!uploaded[value.name]) {
            const bytes = fs.readFileSync(path.join(sampleDir, 'files', value.name));
            const type = mimeTypes[path.extname(value.name)] || 'application/octet-stream';
            uploaded[value.name] = await call('POST', `files/${value.name}`, bytes, type);
          }
          row[key] = { __type: 'File', ...uploaded[value.name] };
        }
      }
      await call('POST', `classes/${cls}`, JSON.stringify(row));
    }
    console.log(`load.js: ${cls}: ${rows.length} records`);
  }
}

main().catch(e => {
  console.error('load.js:', e.message);
  process.exit(1);
});
