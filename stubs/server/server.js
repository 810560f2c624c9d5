// Stands in for the game server: socket.io rooms and the HTTP API on one port, state in memory.
const http = require('http');
const crypto = require('crypto');
const zlib = require('zlib');
const { Server } = require('socket.io');

const users = new Map(); // userId -> { userId, token, nickName, pic, best, socket, roomId }
const rooms = new Map(); // roomId -> { id, cnt, type, roomer, members, closed, gameId, createAt }
const games = new Map(); // appKey -> gameId
const signedIn = new Set();
const creators = new Set();

const hash = (s) => crypto.createHash('sha256').update(s).digest('hex');
// A token is derived from its user id, so a client's saved sign-in still holds after a restart.
const tokenOf = (id) => hash('token:' + id).slice(0, 32);
const gameOf = (appKey) => games.get(appKey) || (games.set(appKey, games.size + 1), games.size);
const avatar = (host, name) => `http://${host}/avatar/${encodeURIComponent(name)}.png`;

function newUser(id, nickName, host) {
    const user = { userId: id, token: tokenOf(id), nickName, pic: avatar(host, nickName), best: 0, socket: null, roomId: null };
    users.set(id, user);
    return user;
}

// The user a valid userId/token pair names, known again after a restart; null for a bad pair.
function userOf(id, token, host) {
    id = String(id || '');
    if (!id || token !== tokenOf(id)) {
        return null;
    }
    return users.get(id) || newUser(id, id, host);
}

function send(user, event, data) {
    if (user && user.socket) {
        user.socket.emit(event, JSON.stringify(data));
    }
}

function plist(room) {
    const pList = room.members.map((id, idx) => {
        const u = users.get(id);
        return { userId: id, status: u.socket ? 1 : 0, cStatus: 0, idx, pic: u.pic, nickName: u.nickName };
    });
    const data = {
        roomId: room.id, roomCnt: room.cnt, roomStatus: room.closed ? 1 : 0, roomer: room.roomer,
        gameId: String(room.gameId), onlineCnt: pList.filter((p) => p.status === 1).length,
        joinCnt: pList.length, pList, type: room.type, createAt: room.createAt, status: 0,
    };
    room.members.forEach((id) => send(users.get(id), 'plist', data));
}

function leave(user) {
    const room = rooms.get(user.roomId);
    user.roomId = null;
    if (!room) {
        return;
    }
    room.members = room.members.filter((id) => id !== user.userId);
    if (room.members.length === 0) {
        rooms.delete(room.id);
        return;
    }
    if (room.roomer === user.userId) {
        room.roomer = room.members[0];
    }
    plist(room);
}

function parse(data) {
    try {
        return JSON.parse(data || '{}') || {};
    } catch (e) {
        return {};
    }
}

function png(name) {
    const size = 64;
    const c = crypto.createHash('md5').update(name).digest();
    const row = Buffer.from([0, ...Array(size).fill([c[0], c[1], c[2]]).flat()]);
    const chunk = (type, data) => {
        const body = Buffer.concat([Buffer.from(type), data]);
        const head = Buffer.alloc(4);
        const crc = Buffer.alloc(4);
        head.writeUInt32BE(data.length);
        crc.writeUInt32BE(zlib.crc32(body));
        return Buffer.concat([head, body, crc]);
    };
    const ihdr = Buffer.alloc(13);
    ihdr.writeUInt32BE(size, 0);
    ihdr.writeUInt32BE(size, 4);
    ihdr[8] = 8;
    ihdr[9] = 2;
    return Buffer.concat([
        Buffer.from([0x89, 0x50, 0x4e, 0x47, 0x0d, 0x0a, 0x1a, 0x0a]),
        chunk('IHDR', ihdr),
        chunk('IDAT', zlib.deflateSync(Buffer.concat(Array(size).fill(row)))),
        chunk('IEND', Buffer.alloc(0)),
    ]);
}

const ranking = () => [...users.values()].sort((a, b) => b.best - a.best);

function route(method, path, p, host) {
    const auth = () => userOf(p.get('userId'), p.get('token'), host);
    let m;
    if (method === 'POST' && path === '/api/v1/user/login_by_open') {
        const openId = p.get('openId');
        const from = p.get('from');
        if (!openId || !from) {
            return { status: 422 };
        }
        // One user per from+openId: the id is derived from the pair.
        const id = String(100000000 + (parseInt(hash(`open:${from}:${openId}`).slice(0, 12), 16) % 900000000));
        const user = users.get(id) || newUser(id, openId, host);
        return { status: 0, userId: user.userId, token: user.token, gameId: String(gameOf(p.get('appKey'))) };
    }
    if (method === 'POST' && path === '/api/v1/user/update') {
        const user = auth();
        if (!user) {
            return { status: 432 };
        }
        user.nickName = p.get('nickName') || user.nickName;
        user.pic = p.get('pic') || user.pic;
        return { status: 0 };
    }
    if (method === 'GET' && (m = path.match(/^\/api\/v1\/user\/([^/]+)$/))) {
        const user = users.get(decodeURIComponent(m[1]));
        return user ? { status: '0', user: { userId: user.userId, pic: user.pic, nickName: user.nickName } } : { status: '422' };
    }
    if (method === 'POST' && path === '/api/v1/rank/update') {
        const user = auth();
        const score = parseInt(p.get('score'), 10);
        if (!user) {
            return { status: 423 };
        }
        if (isNaN(score)) {
            return { status: 422 };
        }
        user.best = Math.max(user.best, score);
        return { status: 0 };
    }
    if (method === 'GET' && path === '/api/v1/rank/list') {
        if (!auth()) {
            return { status: '423', data: [] };
        }
        const page = Math.max(1, parseInt(p.get('page'), 10) || 1);
        const pageSize = Math.max(1, parseInt(p.get('pageSize'), 10) || 20);
        const data = ranking().slice((page - 1) * pageSize, page * pageSize)
            .map((u) => ({ userId: u.userId, score: String(u.best), nickName: u.nickName, pic: u.pic }));
        return { status: '0', data };
    }
    if (method === 'GET' && path === '/api/v1/rank/rank') {
        const user = auth();
        return user ? { status: '0', score: String(user.best), rank: ranking().indexOf(user) + 1 } : { status: '423', score: '', rank: 0 };
    }
    if (method === 'GET' && path === '/api/v1/info/game/ad') {
        const url = process.env.PROMO_URL || '';
        return { status: '0', ad: { open: url !== '', url, gameId: String(gameOf(p.get('appKey'))) } };
    }
    if (method === 'GET' && path === '/api/v1/gameData/createRoomPercent') {
        const per = signedIn.size ? 100 * creators.size / signedIn.size : 0;
        return { status: 0, per: per.toFixed(2) + '%' };
    }
    if (method === 'GET' && path === '/api/v1/room/roomNum') {
        return { status: '0', roomNum: String([...rooms.values()].filter((r) => !r.closed).length) };
    }
    return null;
}

const server = http.createServer((req, res) => {
    const url = new URL(req.url, 'http://localhost');
    let body = '';
    req.on('data', (d) => (body += d));
    req.on('end', () => {
        const m = req.method === 'GET' && url.pathname.match(/^\/avatar\/(.+)\.png$/);
        if (m) {
            res.writeHead(200, { 'Content-Type': 'image/png' });
            return res.end(png(decodeURIComponent(m[1])));
        }
        const params = req.method === 'POST' ? new URLSearchParams(body) : url.searchParams;
        const answer = route(req.method, url.pathname, params, req.headers.host);
        res.writeHead(answer ? 200 : 404, { 'Content-Type': 'application/json' });
        res.end(JSON.stringify(answer || { status: 404 }));
    });
});

const io = new Server(server, { allowEIO3: true });

io.on('connection', (socket) => {
    const host = socket.handshake.headers.host;
    const gameId = gameOf(socket.handshake.query.appKey);
    let me = null;
    // The user this socket is signed in as, while no later sign-in has taken the user over.
    const user = () => (me && me.socket === socket ? me : null);
    const room = () => user() && rooms.get(me.roomId);
    const reply = (event, data) => socket.emit(event, JSON.stringify(data));
    const on = (event, fn) => socket.on(event, (data) => fn(parse(data)));

    on('register', () => {
        let id;
        do {
            id = String(crypto.randomInt(100000000, 1000000000));
        } while (users.has(id));
        const u = newUser(id, id, host);
        reply('register', { status: 0, userId: u.userId, token: u.token, gameId });
    });

    on('login', (d) => {
        const u = userOf(d.userId, d.token, host);
        if (!u) {
            return reply('login', { status: 423, roomId: '' });
        }
        if (user() && me !== u) {
            leave(me);
            me.socket = null;
        }
        me = u;
        u.socket = socket;
        signedIn.add(u.userId);
        reply('login', { status: 0, roomId: u.roomId || '' });
    });

    on('create', (d) => {
        const u = user();
        const cnt = parseInt(d.cnt, 10);
        if (!u || !(cnt > 0)) {
            return reply('create_rst', { status: u ? 422 : 701, roomId: '', pwd: '' });
        }
        leave(u);
        let id;
        do {
            id = String(crypto.randomInt(100000, 1000000));
        } while (rooms.has(id));
        const r = { id, cnt, type: parseInt(d.type, 10) || 0, roomer: u.userId, members: [u.userId], closed: false, gameId, createAt: Date.now() };
        rooms.set(id, r);
        u.roomId = id;
        creators.add(u.userId);
        reply('create_rst', { status: 0, roomId: id, pwd: '' });
        plist(r);
    });

    on('join', (d) => {
        const u = user();
        const r = rooms.get(String(d.roomId));
        const status = !u ? 701 : !r ? 425 : r.members.includes(u.userId) ? 431 : r.closed || r.members.length >= r.cnt ? 424 : 0;
        if (status !== 0) {
            return reply('join_rst', { status });
        }
        leave(u);
        r.members.push(u.userId);
        u.roomId = r.id;
        reply('join_rst', { status });
        plist(r);
    });

    on('leave', () => {
        const u = user();
        reply('leave_rst', { status: !u ? 701 : !u.roomId ? 427 : 0, userId: u ? u.userId : '' });
        if (u) {
            leave(u);
        }
    });

    socket.on('tick', (raw) => {
        const r = room();
        const id = String(raw);
        const target = users.get(id);
        const status = !r ? 427 : r.roomer !== me.userId ? 4033 : id === me.userId ? 4032 : !target || target.roomId !== r.id ? 801 : 0;
        if (status === 0) {
            send(target, 'tick_room', { status: 702, roomId: r.id });
        }
        reply('tick_rst', { status });
        if (status === 0) {
            leave(target);
        }
    });

    const echo = (all) => (d) => {
        const r = room();
        if (r) {
            r.members.filter((id) => all || id !== me.userId).forEach((id) => send(users.get(id), 'echo', { type: d.type, content: d.content }));
        }
    };
    on('echo', echo(false));
    on('echo_all', echo(true));

    const setClosed = (closed, event, notRoomer) => () => {
        const r = room();
        const status = !r ? 427 : r.roomer !== me.userId ? notRoomer : 0;
        if (status === 0) {
            r.closed = closed;
        }
        reply(event, { status });
        if (status === 0) {
            plist(r);
        }
    };
    on('stop_join', setClosed(true, 'stop_rst', 4031));
    on('open_join', setClosed(false, 'open_rst', 4035));

    socket.on('disconnect', () => {
        const u = user();
        if (u) {
            leave(u);
            u.socket = null;
        }
    });
});

const port = parseInt(process.env.PORT, 10) || 3000;
server.listen(port, () => console.log(`server stand-in listening on ${port}`));
