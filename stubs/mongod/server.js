// A stand-in for a MongoDB server, written for the stores, tests and example of Platform.Nemesis.DAL;
// it is not MongoDB. It keeps its databases in memory and answers, over the wire protocol that
// MongoDB.Driver speaks, only the commands that the project's calls make the driver send.
// Matching, sorting and update operators are mingo's. Usage: node server.js [port] (0: any free port).
'use strict';
const net = require('net');
const { BSON, Binary, Decimal128, Double, Int32, Long, ObjectId } = require('bson');
const mingo = require('mingo');
const { update: applyUpdate } = require('mingo/updater');

const OP_REPLY = 1, OP_QUERY = 2004, OP_MSG = 2013;
// Documents keep the BSON types they came with: Int32, Int64 and Double stay apart, binary stays binary.
const READ = { promoteValues: false, promoteBuffers: false };
const collections = new Map();
let lastRequestId = 0;

function collection(db, name) {
  const ns = `${db}.${name}`;
  if (!collections.has(ns)) collections.set(ns, []);
  return collections.get(ns);
}

// What mingo compares: numbers of every BSON type as numbers, binary data as its bytes.
function plain(value) {
  if (value instanceof Int32 || value instanceof Double) return value.value;
  if (value instanceof Long) return value.toNumber();
  if (value instanceof Decimal128) return Number(value.toString());
  if (value instanceof Binary) return new Uint8Array(value.buffer);
  if (value instanceof ObjectId) return value.toHexString();
  if (Array.isArray(value)) return value.map(plain);
  if (value && value.constructor === Object) {
    return Object.fromEntries(Object.entries(value).map(([key, item]) => [key, plain(item)]));
  }
  return value;
}

const number = (value) => plain(value) || 0;
const isOperatorDocument = (value) => Object.keys(value).some((key) => key.startsWith('$'));

// The stored documents that match the filter, in the order of sort, after skip, at most limit.
function select(docs, filter, sort, skip, limit) {
  const views = docs.map(plain);
  const stored = new Map(views.map((view, i) => [view, docs[i]]));
  let cursor = mingo.find(views, plain(filter || {}));
  if (sort && Object.keys(sort).length) cursor = cursor.sort(plain(sort));
  if (skip) cursor = cursor.skip(skip);
  if (limit) cursor = cursor.limit(limit);
  return cursor.all().map((view) => stored.get(view));
}

const hello = () => ({
  helloOk: true, ismaster: true, isWritablePrimary: true, readOnly: false,
  maxBsonObjectSize: 16 * 1024 * 1024, maxMessageSizeBytes: 48000000, maxWriteBatchSize: 100000,
  localTime: new Date(), logicalSessionTimeoutMinutes: 30, connectionId: 1,
  minWireVersion: 0, maxWireVersion: 21,
});

const commands = {
  hello, isMaster: hello, ismaster: hello,
  ping: () => ({}),
  endSessions: () => ({}),
  createIndexes: (cmd, db) => {
    collection(db, cmd.createIndexes);
    return { numIndexesBefore: 1, numIndexesAfter: 1 + cmd.indexes.length };
  },
  find(cmd, db) {
    const docs = select(collection(db, cmd.find), cmd.filter, cmd.sort, number(cmd.skip), Math.abs(number(cmd.limit)));
    return { cursor: { firstBatch: docs, id: Long.ZERO, ns: `${db}.${cmd.find}` } };
  },
  insert(cmd, db) {
    const docs = collection(db, cmd.insert);
    const writeErrors = [];
    let n = 0;
    for (const [index, doc] of cmd.documents.entries()) {
      if (doc._id === undefined) doc._id = new ObjectId();
      if (select(docs, { _id: doc._id }, null, 0, 1).length) {
        writeErrors.push({ index, code: 11000, errmsg: `E11000 duplicate key error collection: ${db}.${cmd.insert} index: _id_` });
        if (cmd.ordered !== false) break;
        continue;
      }
      docs.push(doc);
      n++;
    }
    return writeErrors.length ? { n, writeErrors } : { n };
  },
  update(cmd, db) {
    const docs = collection(db, cmd.update);
    const upserted = [];
    let n = 0, nModified = 0;
    for (const [index, { q, u, upsert, multi, arrayFilters }] of cmd.updates.entries()) {
      const replacement = !isOperatorDocument(u);
      const found = select(docs, q, null, 0, multi ? 0 : 1);
      if (!found.length && upsert) {
        // A new document starts from the filter's plain equalities, or is the replacement.
        let doc = Object.fromEntries(Object.entries(q).filter(([key, value]) =>
          !key.startsWith('$') && !(value && value.constructor === Object && isOperatorDocument(value))));
        if (replacement) doc = Object.assign({ _id: doc._id }, u, doc._id === undefined ? {} : { _id: doc._id });
        else applyUpdate(doc, u, arrayFilters, undefined, { cloneMode: 'none' });
        if (doc._id === undefined) doc._id = new ObjectId();
        docs.push(doc);
        upserted.push({ index, _id: doc._id });
        n++;
        continue;
      }
      for (const doc of found) {
        n++;
        if (replacement) {
          docs[docs.indexOf(doc)] = Object.assign({ _id: doc._id }, u, { _id: doc._id });
          nModified++;
        } else if (applyUpdate(doc, u, arrayFilters, undefined, { cloneMode: 'none' }).length) {
          nModified++;
        }
      }
    }
    return upserted.length ? { n, nModified, upserted } : { n, nModified };
  },
  delete(cmd, db) {
    const docs = collection(db, cmd.delete);
    let n = 0;
    for (const { q, limit } of cmd.deletes) {
      for (const doc of select(docs, q, null, 0, number(limit))) {
        docs.splice(docs.indexOf(doc), 1);
        n++;
      }
    }
    return { n };
  },
};

function run(cmd, db) {
  const name = Object.keys(cmd)[0];
  if (!Object.hasOwn(commands, name)) {
    return { ok: 0, errmsg: `the stand-in does not know the command '${name}'`, code: 59, codeName: 'CommandNotFound' };
  }
  try {
    return { ...commands[name](cmd, db), ok: 1 };
  } catch (error) {
    return { ok: 0, errmsg: error.message, code: 2, codeName: 'BadValue' };
  }
}

function header(length, responseTo, opCode) {
  const head = Buffer.alloc(16);
  head.writeInt32LE(length, 0);
  head.writeInt32LE(++lastRequestId, 4);
  head.writeInt32LE(responseTo, 8);
  head.writeInt32LE(opCode, 12);
  return head;
}

function readDocuments(buffer) {
  const docs = [];
  for (let at = 0; at < buffer.length; at += buffer.readInt32LE(at)) {
    docs.push(BSON.deserialize(buffer.subarray(at, at + buffer.readInt32LE(at)), READ));
  }
  return docs;
}

// OP_QUERY carries the driver's first handshake; it is answered with OP_REPLY.
function onQuery(message, requestId) {
  const nameEnd = message.indexOf(0, 20);
  const db = message.toString('utf8', 20, nameEnd).split('.')[0];
  const start = nameEnd + 9;
  const [cmd] = readDocuments(message.subarray(start, start + message.readInt32LE(start)));
  const body = BSON.serialize(run(cmd, db));
  const reply = Buffer.alloc(20);
  reply.writeInt32LE(1, 16);
  return Buffer.concat([header(36 + body.length, requestId, OP_REPLY), reply, body]);
}

// OP_MSG: a body section, and document sequences (documents, updates, deletes) that join the command.
function onMessage(message, requestId) {
  const flags = message.readUInt32LE(16);
  const end = message.length - (flags & 1 ? 4 : 0);
  const sequences = {};
  let cmd;
  for (let at = 20; at < end;) {
    const kind = message[at++];
    const size = message.readInt32LE(at);
    if (kind === 0) {
      [cmd] = readDocuments(message.subarray(at, at + size));
    } else {
      const nameEnd = message.indexOf(0, at + 4);
      sequences[message.toString('utf8', at + 4, nameEnd)] = readDocuments(message.subarray(nameEnd + 1, at + size));
    }
    at += size;
  }
  const result = run(Object.assign(cmd, sequences), cmd.$db);
  if (flags & 2) return null;
  const body = BSON.serialize(result);
  return Buffer.concat([header(21 + body.length, requestId, OP_MSG), Buffer.alloc(5), body]);
}

const server = net.createServer((socket) => {
  let pending = Buffer.alloc(0);
  socket.on('data', (chunk) => {
    pending = Buffer.concat([pending, chunk]);
    while (pending.length >= 4 && pending.length >= pending.readInt32LE(0)) {
      const message = pending.subarray(0, pending.readInt32LE(0));
      pending = pending.subarray(message.length);
      const opCode = message.readInt32LE(12), requestId = message.readInt32LE(4);
      const reply = opCode === OP_QUERY ? onQuery(message, requestId)
        : opCode === OP_MSG ? onMessage(message, requestId) : null;
      if (reply) socket.write(reply);
    }
  });
  socket.on('error', () => socket.destroy());
});

server.listen(Number(process.argv[2] || 0), '127.0.0.1', () => {
  console.log(`listening on 127.0.0.1:${server.address().port}`);
});
