// Local Parse backend for the Flow Cytometry app; start.sh runs it (PostgreSQL first).
const fs = require('fs');
const path = require('path');

const port = Number(process.env.PARSE_PORT || 1337);
// No trailing slash: file URLs are built as <publicServerURL>/files/...
const url = `http://127.0.0.1:${port}/parse`;
const dataDir = path.join(__dirname, '.data');

// The fs files adapter and the logger (set up on require) work relative to the current
// directory: uploaded files land in .data/files, logs in .data/logs.
fs.mkdirSync(dataDir, { recursive: true });
process.chdir(dataDir);
const { ParseServer } = require('parse-server');

ParseServer.startApp({
  appId: 'YOUR_PARSE_DEV_APP_ID', // Constants.ParseDevAppId in Template.Core/src/Data/Constants.cs
  masterKey: process.env.PARSE_MASTER_KEY || 'local-master-key',
  // No clientKey/restAPIKey: clients read with the application id alone.
  databaseURI: process.env.PARSE_DATABASE_URI ||
    `postgres://postgres@127.0.0.1:${process.env.PARSE_PG_PORT || 5433}/parse`,
  filesAdapter: { module: '@parse/fs-files-adapter' },
  // Files keep their sample names, so the bundled cache names the same files on every machine.
  preserveFileName: true,
  host: '127.0.0.1',
  port,
  mountPath: '/parse',
  serverURL: url,
  publicServerURL: url,
}).catch(() => process.exit(1));
