// Stand-in for the game's server: the rest.php methods of ServerCommunicator and the Socket.IO events of
// SocketServerManager (root namespace: matches; /chat-Room: clan chat) in one process, all state in memory.
'use strict';
const http = require('http');
const crypto = require('crypto');
const { Server } = require('socket.io');

const opt = (name, def) => { const i = process.argv.indexOf('--' + name); return i > 0 ? Number(process.argv[i + 1]) : def; };
const PORT = opt('port', 8080), ROOM_WAIT = opt('room-wait', 20), TURN_TIME = opt('turn-time', 30);
const AI_DELAY = opt('ai-delay', 1.5), JOIN_WAIT = opt('join-wait', 15);
// The version config.get reports; the game wants "v0.0.2" and shows its update warning for any other.
const CONFIG_VERSION = process.argv.includes('--config-version') ? process.argv[process.argv.indexOf('--config-version') + 1] : 'v0.0.2';
const START_DIAMONDS = 500, DAILY_REWARD = 25, AD_REWARD = 50, AD_COOLDOWN = 60, AD_PER_DAY = 5;
// The XP at which each level ends, as the main menu's level bar counts them (level 0 up to 300 XP).
const LEVEL_XP = [300, 700, 1200, 3000, 5000, 7200, 10000, 13500, 16000, 19490];
const levelOf = xp => LEVEL_XP.filter(t => xp >= t).length;

// ---------- state ----------
const users = new Map(), clans = new Map(), rooms = new Map(), clanRooms = new Map();
const ids = { user: 1, clan: 1, member: 1, room: 1, clanRoom: 1, note: 1, chat: 1 };
const fail = (code, msg) => { throw Object.assign(new Error(msg), { code }); };
const pad = n => String(n).padStart(2, '0');
const stamp = (ampm, d = new Date()) => `${d.getFullYear()}-${pad(d.getMonth() + 1)}-${pad(d.getDate())} ${pad(d.getHours() % 12 || 12)}:` +
  `${pad(d.getMinutes())}:${pad(d.getSeconds())}` + (ampm ? (d.getHours() < 12 ? ' AM' : ' PM') : '');
const today = () => new Date().toISOString().slice(0, 10);
const hms = s => `${pad(Math.floor(s / 3600))}:${pad(Math.floor(s / 60) % 60)}:${pad(s % 60)}`;
const find = (map, fn) => [...map.values()].find(fn);
const picture = (host, id) => `http://${host}/profile_picture/${id}.png`;
const PNG = Buffer.from('iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8DwHwAFBQIAX8jx0gAAAABJRU5ErkJggg==', 'base64');

function newUser(name) {
  const u = { user_id: ids.user++, user_name: name || 'Player', level: 0, xp: 0, diamond: START_DIAMONDS, sfx: 0, music: 0,
    tutorial_played: 0, clan_id: 0, friends: new Set(), stats: { win: 0, match: 0, lose: 0, days: {} }, ach: new Set(),
    achSent: new Set(), ads: { day: '', count: 0, last: 0 }, rewardDay: '', notes: [], picture: null };
  users.set(u.user_id, u);
  return u;
}
const detail = (u, host) => ({ user_id: u.user_id, user_name: u.user_name, level: u.level, diamond: u.diamond, xp: u.xp, sfx: u.sfx,
  music: u.music, share_link: `http://${host}/share/${u.user_id}`, tutorial_played: u.tutorial_played, clan_id: u.clan_id,
  android_token: u.android_token || '' });

const NOTE_DATA = { user_id: 0, room_id: 0, room_type: 0, game_type: 0, diamond: 0, team_id: '', clan_id: 0, clan_match_type: 0,
  friendly_battle_type: 0, player_count: 0, clan_room_id: 0, rank: 0 };
function notify(u, type, message, data) {
  const n = { notification_id: ids.note++, notification_type: type, sent_on: stamp(true), message, data: { ...NOTE_DATA, ...data } };
  u.notes.push(n);
  return n.notification_id;
}

const ACH = [['match', 'First Match', 'Play a match'], ['win', 'First Win', 'Win a match'], ['iap', 'Big Spender', 'Buy diamonds'],
  ['share', 'Show Off', 'Share a result']].map(([key, title, description], i) => ({ key, master_achievement_id: i + 1, title, description,
  google_play_point: 10, play_achievement_id: 'achievement_' + key, gamecentre_achievement_id: 'achievement_' + key, xp: 10, status: 1 }));

// ---------- board: Gang Wars 36 tiles (teams walk opposite ways), Battle 4 Way 25 tiles (a spiral per seat) ----------
const GW = 1, B4W = 2;
const LAST = mode => mode === GW ? 36 : 25;
// Seat 0's path on the 5x5 board (centre 0,0): from the top middle clockwise round the edge, then the inner ring, then the centre.
// Directions follow GangsterBase's facing table for seat 0; seat k is the same path turned k quarter turns clockwise.
const SPIRAL = [[1, 0, 2], [0, -1, 4], [-1, 0, 4], [0, 1, 4], [1, 0, 1], [0, -1, 3], [1, 0, 2], [0, 1, 2], [-1, 0, 1], [0, -1, 1]]
  .reduce((p, [dx, dy, n]) => { for (let i = 0; i < n; i++) { const [x, y] = p[p.length - 1]; p.push([x + dx, y + dy]); } return p; }, [[0, 2]]);
const rot = ([x, y], k) => { for (; k > 0; k--) [x, y] = [y, -x]; return [x, y]; };
const cell = (mode, seat, step) => mode === GW ? String(seat ? 37 - step : step) : rot(SPIRAL[step - 1], seat).join(',');
const stepOf = (mode, seat, c) => { for (let s = 1; s <= LAST(mode); s++) if (cell(mode, seat, s) === c) return s; };
const SAFE = { [GW]: new Set(['6', '11', '16', '21', '26', '31']), [B4W]: new Set([1, 5, 9, 13].map(s => cell(B4W, 0, s))) };
const coinsOf = team => ['1', '2', '3', '4', 'K'].map(s => 'ABCD'[team] + s);
const SHELLS = [1, 1, 1, 1, 1, 1, 1, 2, 2, 2, 2, 3, 3, 3, 3, 3, 4, 4, 4, 4, 10, 10, 10, 10]; // the client's weights (ShellRoll)

// ---------- rooms ----------
// type: 1 vs AI, 2 online, 3 clan (Gang Wars) or tag team (Battle 4 Way). Gang Wars: 2 teams; online Gang Wars has 10 seats of one
// piece each. Battle 4 Way: 4 seats, a team each, or in a tag team 2 teams of 2 that share their pieces.
function makeRoom(mode, type, fee, tutorial, perSide) {
  const id = ids.room++, n = type === 3 ? perSide * 2 : mode === B4W ? 4 : type === 2 ? 10 : 2, teams = mode === B4W && type !== 3 ? 4 : 2;
  const seats = [...Array(n)].map((_, i) => ({ player_id: `${id}-${i + 1}`, team: i % teams, team_id: String(i % teams + 1),
    coins: type === 2 && mode === GW ? [coinsOf(i % 2)[Math.floor(i / 2)]] : coinsOf(i % teams), user_id: 0, user_name: '', kind: 0, misses: 0 }));
  const room = { id, mode, type, fee, tutorial, throws: 0, status: 6, seats, xp_reward: tutorial ? 0 : type === 1 ? 20 : 50, treasure: fee * n,
    deadline: Date.now() + ROOM_WAIT * 1000, sockets: new Map(), joined: new Set() };
  if (type !== 1) room.waitTimer = setTimeout(() => room.status === 6 && startRoom(room), ROOM_WAIT * 1000);
  rooms.set(id, room);
  return room;
}
function seatUser(room, u, team, charge = true) {
  const seat = room.seats.find(s => !s.kind && (team == null || s.team_id === String(team))) || room.seats.find(s => !s.kind);
  if (!seat) fail(409, 'room full');
  if (charge) { if (u.diamond < room.fee) fail(402, 'not enough diamonds'); u.diamond -= room.fee; }
  Object.assign(seat, { user_id: u.user_id, user_name: u.user_name, kind: 1 });
  if (room.status === 6 && room.seats.every(s => s.kind)) startRoom(room);
  return seat;
}
function startRoom(room) {
  clearTimeout(room.waitTimer);
  if (!room.seats.some(s => s.kind === 1)) { room.status = 0; return; }
  let bot = 1;
  for (const s of room.seats) if (!s.kind) Object.assign(s, { user_name: `Bot ${bot++}`, kind: 2 });
  Object.assign(room, { status: 1, pieces: {}, turn: 0, arrivals: 0, over: false, begun: false, winners: [], rewards: [], shown: 0,
    pts: room.seats.map(() => ({ home: 0, kill: 0 })) });
  for (const s of room.seats) for (const c of s.coins) room.pieces[c] = { team: s.team, step: 0 };
  if (!room.tutorial) room.beginTimer = setTimeout(() => begin(room), JOIN_WAIT * 1000);
}
const roomPlayer = s => ({ user_id: s.user_id, user_name: s.user_name, status: 1, player_id: s.player_id, team_id: s.team_id,
  coin_control: s.coins, type: s.kind === 0 ? 2 : 1 });
const boardTwo = room => room.mode !== B4W ? [] : room.seats.map(s => ({ player_id: s.player_id, opponentList: room.seats
  .filter(o => o.team !== s.team).map(o => ({ player_id: o.player_id, position_index: (o.team - s.team + 4) % 4 })) }));

// ---------- matches ----------
const cur = room => room.seats[room.turn];
const onBoard = (room, q) => q.step > 0 && q.step < LAST(room.mode);
const occupants = (room, c) => Object.keys(room.pieces).filter(id => { const q = room.pieces[id]; return onBoard(room, q) && cell(room.mode, q.team, q.step) === c; });
function canMove(room, seat, coin, dice) {
  const p = room.pieces[coin], last = LAST(room.mode);
  if (!p || !seat.coins.includes(coin) || !dice || p.step === last) return false;
  const to = p.step === 0 ? (dice === 1 ? 1 : 0) : p.step + dice;
  if (to < 1 || to > last) return false;
  const c = cell(room.mode, p.team, to);
  return to === last || !(SAFE[room.mode].has(c) && occupants(room, c).some(id => room.pieces[id].team !== p.team));
}
function ranks(room) {
  const order = room.seats.map((s, i) => i).sort((a, b) => (room.winTeam === room.seats[b].team) - (room.winTeam === room.seats[a].team) ||
    (room.pts[b].home + room.pts[b].kill) - (room.pts[a].home + room.pts[a].kill) || a - b);
  return room.seats.map((s, i) => ({ playerId: s.player_id, point: room.pts[i].home + room.pts[i].kill, rank: order.indexOf(i) + 1,
    homePoint: room.pts[i].home, killingPoint: room.pts[i].kill }));
}
function turnPayload(room, last, team) {
  const safe = new Set();
  for (const q of Object.values(room.pieces)) {
    const c = onBoard(room, q) && cell(room.mode, q.team, q.step);
    if (q.team !== team && SAFE[room.mode].has(c)) safe.add(stepOf(room.mode, team, c));
  }
  return { roomId: room.id, turn: room.over ? '' : cur(room).player_id, lastTurn: last.player || '', diceValue: last.dice || 0,
    movedCoinId: last.coin || '', position: Object.entries(room.pieces).map(([gangsterId, q]) => ({ gangsterId, gangsterPosition: q.step })),
    playerList: room.seats.map(s => ({ playerId: s.player_id, playerType: s.kind })), coinsKilled: last.killed || [],
    rankList: ranks(room), occupiedSafeZoneList: [...safe], winner: room.winners, rewardList: room.rewards };
}
function emitTurn(room, last) {
  for (const { socket, team } of room.sockets.values()) socket.emit('turn', turnPayload(room, last, team));
}
function begin(room) {
  if (room.begun || room.over) return;
  clearTimeout(room.beginTimer);
  if (!room.sockets.size) return Object.assign(room, { over: true, status: 2 }); // nobody came to play
  room.begun = true;
  if (room.tutorial) emitTurn(room, {}); // the tutorial's first turn comes when its rules popup is closed
  schedule(room);
}
function schedule(room) {
  clearTimeout(room.timer);
  if (room.over || !room.begun) return;
  if (cur(room).kind === 2) room.timer = setTimeout(() => aiPlay(room), AI_DELAY * 1000);
  else if (!room.tutorial) room.timer = setTimeout(() => play(room, null, '', 0), Math.max(0, room.shown - Date.now()) + TURN_TIME * 1000);
}
function aiPlay(room) {
  const s = cur(room), dice = room.tutorial ? 2 + Math.floor(Math.random() * 3) : SHELLS[Math.floor(Math.random() * SHELLS.length)];
  play(room, s, s.coins.find(c => canMove(room, s, c, dice)) || '', dice);
}
// One turn of the current seat: seat null means the turn was missed (diceValue 0, movedCoinId "", lastTurn = that seat).
function play(room, seat, coin, dice) {
  const s = cur(room), i = room.turn, last = LAST(room.mode), killed = [];
  let walked = 0;
  if (seat) s.misses = 0;
  else if (++s.misses >= 3 && room.type !== 1) s.kind = 2; // three missed turns online: the seat goes to AI
  if (seat && coin && canMove(room, s, coin, dice)) {
    const p = room.pieces[coin];
    walked = p.step === 0 ? 1 : dice;
    p.step += walked;
    const c = cell(room.mode, p.team, p.step);
    if (p.step === last) room.pts[i].home += [30, 20, 10][room.arrivals++] || 5;
    else if (!SAFE[room.mode].has(c)) {
      for (const id of occupants(room, c)) {
        const q = room.pieces[id];
        if (q.team === p.team) continue;
        killed.push(id);
        room.pts[i].kill += 10;
        if (id.endsWith('K')) killed.push(...Object.keys(room.pieces).filter(o => room.pieces[o].team === q.team && onBoard(room, room.pieces[o]) && o !== id));
      }
      for (const id of new Set(killed)) room.pieces[id].step = 0;
    }
  } else coin = '';
  let winTeam = [...new Set(room.seats.map(x => x.team))].find(t => Object.values(room.pieces).every(q => q.team !== t || q.step === last));
  // The client scripts five throws for the Gang Wars tutorial: the fifth ends the tutorial match, won by the player.
  if (winTeam === undefined && seat && s.kind === 1 && room.tutorial && room.mode === GW && ++room.throws >= 5) winTeam = s.team;
  if (winTeam !== undefined) finish(room, winTeam);
  else do room.turn = (room.turn + 1) % room.seats.length; while (room.seats[room.turn].coins.every(c => room.pieces[c].step === last));
  // When the game can have shown this turn (a human's time runs from then): after playing back the turns before it,
  // about a second for the throw and 0.85 s a tile walked.
  room.shown = Math.max(room.shown, Date.now()) + (dice ? 1000 : 0) + 850 * walked;
  emitTurn(room, { player: s.player_id, dice: seat ? dice : 0, coin, killed: [...new Set(killed)] });
  schedule(room);
}
function finish(room, winTeam) {
  Object.assign(room, { over: true, status: 2, winTeam });
  clearTimeout(room.timer);
  const won = room.seats.filter(s => s.team === winTeam), rk = ranks(room);
  room.winners = won.map(s => s.player_id);
  room.rewards = room.seats.map(s => ({ playerId: s.player_id, xp: s.team === winTeam ? room.xp_reward : Math.floor(room.xp_reward / 5),
    diamond: s.team === winTeam ? Math.floor(room.treasure / won.length) : 0 }));
  room.seats.forEach((s, i) => {
    const u = s.kind === 1 && users.get(s.user_id);
    if (!u || room.tutorial) return;
    const win = s.team === winTeam, day = u.stats.days[today()] = u.stats.days[today()] || { win: 0, match: 0, lose: 0 };
    for (const st of [u.stats, day]) { st.match++; st[win ? 'win' : 'lose']++; }
    u.xp += room.rewards[i].xp;
    u.diamond += room.rewards[i].diamond;
    u.level = Math.max(u.level, levelOf(u.xp));
    u.ach.add('match');
    if (win) u.ach.add('win');
    if (room.type !== 1) notify(u, 5, `You finished rank ${rk[i].rank}`, { room_id: room.id, room_type: room.mode, game_type: room.type, rank: rk[i].rank });
  });
}

// ---------- clans ----------
let chatNs;
const clanOf = u => clans.get(u.clan_id);
const clanData = cr => ({ room_type: String(GW), clan_room_id: String(cr.id), clan_match_type: String(cr.battle),
  friendly_battle_type: String(cr.fbt), player_count: String(cr.players.length), diamond: String(cr.fee), user_id: String(cr.owner) });
const ZERO_DATA = { room_type: '0', clan_room_id: '0', clan_match_type: '0', friendly_battle_type: '0', player_count: '0', diamond: '0', user_id: '0' };
// Chat message of a clan: 1 chat, 2 battle request (message id = clan room id), 3 request removed, 4 players joined,
// 5 waiting for the other clan, 6 clan details changed. Types 1 and 2 are kept for the history.
function post(clan, type, u, message, messageId = 0, cr = null) {
  const m = { chat_id: String(ids.chat++), type, clan_id: clan.id, user_id: u ? u.user_id : 0, user_name: u ? u.user_name : '',
    message, message_id: messageId, cr, sent_on: stamp(true) };
  if (type <= 2) clan.chat.push(m);
  chatNs.to('clan' + clan.id).emit('new_message', { type, clanId: clan.id, userId: m.user_id, userName: m.user_name, message,
    messageId, sentOn: m.sent_on, data: cr ? clanData(cr) : ZERO_DATA });
}
function leaveClan(u) {
  const clan = clanOf(u);
  u.clan_id = 0;
  if (!clan) return;
  clan.members = clan.members.filter(m => m.user_id !== u.user_id);
  if (!clan.members.length) return clans.delete(clan.id);
  if (clan.owner === u.user_id) clan.owner = clan.members[0].user_id;
  post(clan, 6, null, '');
}
function clanReady(cr) {
  if (cr.battle !== 1) return launchClan(cr, null);
  post(clans.get(cr.clan_id), 5, null, 'Waiting for other clan...', cr.id, cr);
  const other = find(clanRooms, o => o !== cr && o.ready && o.status === 6 && o.clan_id !== cr.clan_id && o.perSide === cr.perSide && o.fee === cr.fee);
  if (other) return launchClan(other, cr);
  cr.ready = true;
  cr.timer = setTimeout(() => cr.status === 6 && launchClan(cr, null), ROOM_WAIT * 1000);
}
// Friendly battle: the clan's players alternate between the two teams in the order they joined. Clan vs clan: one clan
// a team, the other team from a second clan's request, or AI players when none came.
function launchClan(a, b) {
  const room = makeRoom(GW, 3, a.fee, false, a.perSide);
  const order = b ? a.players.flatMap((p, i) => [p, b.players[i]]) : a.battle === 1 ? a.players.flatMap(p => [p, 0]) : a.players;
  order.forEach((id, i) => { if (id) Object.assign(room.seats[i], { user_id: id, user_name: users.get(id).user_name, kind: 1 }); });
  startRoom(room);
  for (const cr of [a, b].filter(Boolean)) {
    clearTimeout(cr.timer);
    Object.assign(cr, { status: 7, room: room.id });
    post(clans.get(cr.clan_id), 3, null, '', cr.id);
  }
}

// ---------- REST ----------
function authed(f) {
  const u = users.get(Number(f.user_id ?? f.userId)); // userId/accessToken: the names BaseRESTAPIClass sends
  if (!u || !u.token || u.token !== (f.access_token ?? f.accessToken)) fail(401, 'bad access token');
  return u;
}
const num = (v, d = 0) => (v === undefined || v === '' || isNaN(Number(v)) ? d : Number(v));
const api = {
  'config.get': (f, u, host) => ({ config_list: [{ config_name: 'version', config_value: CONFIG_VERSION },
    { config_name: 'store_url', config_value: `http://${host}/store` }] }),
  'user.login'(f) {
    const type = num(f.type), fbId = f.facebook_access_token && f.facebook_access_token.replace(/^fb-token-/, '');
    const [key, value] = type === 2 ? ['google_id', f.google_id] : type === 3 ? ['guest_device', f.device_token] : ['facebook_id', fbId];
    let u = value ? find(users, x => x[key] === value) : null;
    if (u && type === 2 && u.device_token && f.device_token && u.device_token !== f.device_token && f.force_login !== '1')
      fail(409, 'already logged in on another device');
    if (!u) {
      u = newUser(f.name);
      if (value) u[key] = value;
    }
    Object.assign(u, { device_token: f.device_token || u.device_token, android_token: f.android_token || u.android_token,
      token: crypto.randomBytes(16).toString('hex') });
    return { user_id: u.user_id, access_token: u.token };
  },
  'user.getDetail': (f, u, host) => detail(u, host),
  'user.resetBadge': () => ({}),
  'user.update'(f, u) {
    for (const k of ['diamond', 'level', 'tutorial_played', 'sfx', 'music']) if (num(f[k], null) !== null) u[k] = num(f[k]);
    for (const k of ['ios_token', 'android_token']) if (f[k]) u[k] = f[k];
    if (num(f.tutorial_played) === 1) for (const r of rooms.values()) // the Battle 4 Way tutorial goes on as a normal match
      if (r.tutorial && r.status === 1 && r.seats.some(x => x.user_id === u.user_id)) { r.tutorial = false; schedule(r); }
    if (f.facebook_access_token) {
      const fbId = f.facebook_access_token.replace(/^fb-token-/, '');
      if (find(users, x => x !== u && x.facebook_id === fbId)) fail(409, 'facebook account in use');
      u.facebook_id = fbId;
    }
    if (Buffer.isBuffer(f.profile_picture)) u.picture = f.profile_picture;
    return {};
  },
  'user.getAchievement'(f, u) {
    // One fresh achievement an answer (the menu unlocks only the first); the next one at the next call.
    const fresh = ACH.filter(a => u.ach.has(a.key) && !u.achSent.has(a.key)).slice(0, 1);
    fresh.forEach(a => u.achSent.add(a.key));
    return { achievement: fresh.map(({ key, ...a }) => a) };
  },
  'user.addFriend'(f, u) {
    for (const id of (f.facebook_id_list || '').split(',').map(s => s.trim()).filter(Boolean)) {
      const o = find(users, x => x.facebook_id === id);
      if (o && o !== u) { u.friends.add(o.user_id); o.friends.add(u.user_id); }
    }
    return {};
  },
  'user.getFriendList': (f, u, host) => ({ friend_list: [...u.friends].map(id => users.get(id)).map(o => ({ friend_user_id: o.user_id,
    name: o.user_name, level: o.level, profile_picture: picture(host, o.user_id), win: o.stats.win, invite_status: o.clan_id !== 0 })) }),
  'user.removeFriend'(f, u) {
    for (const id of u.friends) users.get(id).friends.delete(u.user_id);
    u.friends.clear();
    u.facebook_id = null;
    return {};
  },
  'user.share': (f, u) => (u.ach.add('share'), {}),
  'user.addIapAchievement': (f, u) => (u.ach.add('iap'), {}),
  'iap.purchase'(f, u) { u.diamond += num(f.diamond); u.ach.add('iap'); return { diamond: u.diamond }; },
  'dailyReward.get'(f, u) {
    const waiting = u.rewardDay !== today();
    if (num(f.view) !== 1) return { status: waiting ? 1 : 0, message: waiting ? `${DAILY_REWARD} diamonds are waiting for you` : 'Come back tomorrow' };
    if (!waiting) return { status: 0, message: "You have already collected today's reward" };
    u.rewardDay = today();
    u.diamond += DAILY_REWARD;
    return { status: 1, message: `You have received ${DAILY_REWARD} diamonds!!` };
  },
  'notification.get'(f, u) {
    const since = num(f.last_notification_id), list = u.notes.filter(n => !n.done);
    return { last_notification_id: u.notes.length ? u.notes[u.notes.length - 1].notification_id : since, inviteNotificationResponseType: 0,
      content: list.filter(n => n.notification_id > since).slice(-num(f.limit, 10)).reverse().map(({ done, ...n }) => n) };
  },
  'ad.canShow'(f, u) {
    if (u.ads.day !== today()) u.ads = { day: today(), count: 0, last: 0 };
    const wait = Math.max(0, Math.ceil(AD_COOLDOWN - (Date.now() - u.ads.last) / 1000));
    if (u.ads.count >= AD_PER_DAY) return { can_view: false, time_remaining: Math.ceil((new Date(today()).getTime() + 864e5 - Date.now()) / 1000) };
    return { can_view: wait === 0, time_remaining: wait };
  },
  'ad.view'(f, u) {
    if (u.ads.day !== today()) u.ads = { day: today(), count: 0, last: 0 };
    u.ads.count++;
    u.ads.last = Date.now();
    u.diamond += AD_REWARD;
    return {};
  },
  // scope 1: the player and friends, else everyone; type 1: today's matches (those who played today), else all time.
  'leaderboard.get'(f, u, host) {
    const daily = num(f.type) === 1, st = x => (daily ? x.stats.days[today()] : x.stats) || { win: 0, match: 0, lose: 0 };
    const pool = num(f.scope) === 1 ? [u, ...[...u.friends].map(id => users.get(id))] : [...users.values()];
    const ratio = x => st(x).match ? Math.round(st(x).win / st(x).match * 10000) / 100 : 0;
    const rows = pool.filter(x => !daily || st(x).match > 0).sort((a, b) => st(b).win - st(a).win || ratio(b) - ratio(a) || a.user_id - b.user_id);
    return { leaderboard: rows.slice(0, num(f.limit, 10)).map((x, i) => ({ normal_rank: i + 1,
      smart_rank: rows.findIndex(y => st(y).win === st(x).win && ratio(y) === ratio(x)) + 1, user_id: x.user_id, total_win: st(x).win,
      total_match: st(x).match, total_lose: st(x).lose, win_ratio: ratio(x), level: x.level, name: x.user_name, profile_picture: picture(host, x.user_id) })) };
  },
  // clans
  'clan.topList': () => ({ clan_list: [...clans.values()].sort((a, b) => b.treasure - a.treasure || b.members.length - a.members.length)
    .map(c => ({ clan_id: c.id, title: c.title, total_treasure: c.treasure, member_count: c.members.length })) }),
  'clan.search'(f) {
    const q = (f.clan_name || '').toLowerCase(), list = [...clans.values()].filter(c => c.title.toLowerCase().includes(q));
    if (!list.length) fail(404, 'no clan found');
    return { clan_list: list.map(c => ({ clan_id: c.id, title: c.title, member_count: c.members.length })) };
  },
  'clan.create'(f, u) {
    const title = (f.title || '').trim();
    if (!title || find(clans, c => c.title === title)) fail(409, 'empty or taken clan name');
    leaveClan(u);
    const c = { id: ids.clan++, title, description: f.description || '', owner: u.user_id, treasure: 0, chat: [],
      members: [{ clan_user_id: ids.member++, user_id: u.user_id }] };
    clans.set(c.id, c);
    u.clan_id = c.id;
    return { clan_id: c.id, clan_user_id: c.members[0].clan_user_id };
  },
  'clan.join'(f, u) {
    const c = clans.get(num(f.clan_id));
    if (!c || (u.clan_id && u.clan_id !== c.id)) fail(409, 'no such clan, or already in another clan');
    let m = c.members.find(x => x.user_id === u.user_id);
    if (!m) { c.members.push(m = { clan_user_id: ids.member++, user_id: u.user_id }); post(c, 6, null, ''); }
    u.clan_id = c.id;
    u.notes.forEach(n => { if (n.notification_type === 2 && n.data.clan_id === c.id) n.done = true; });
    return { clan_user_id: m.clan_user_id };
  },
  'clan.getDetail'(f) {
    const c = clans.get(num(f.clan_id));
    if (!c) fail(404, 'no such clan');
    const open = find(clanRooms, cr => cr.clan_id === c.id && cr.status === 6);
    return { clan_room_id: open ? open.id : 0, clan_detail: { title: c.title, clan_id: c.id, description: c.description, owner_user_id: c.owner,
      total_member: c.members.length }, member_list: c.members.map(m => ({ ...m, user_name: users.get(m.user_id).user_name, level: users.get(m.user_id).level })) };
  },
  'clan.leave': (f, u) => (leaveClan(u), {}),
  'clan.kick'(f, u) {
    const c = clanOf(u), o = users.get(num(f.other_user_id));
    if (!c || c.owner !== u.user_id || !o || o.clan_id !== c.id || o === u) fail(403, 'not allowed');
    leaveClan(o);
    return {};
  },
  'clan.invite'(f, u) {
    const c = clanOf(u), o = users.get(num(f.invite_user_id));
    if (!c || c.owner !== u.user_id || !o) fail(403, 'not allowed');
    notify(o, 2, `${u.user_name} invited you to join the clan ${c.title}`, { user_id: u.user_id, clan_id: c.id });
    return {};
  },
  'clan.getChatHistory'(f, u) {
    const c = clans.get(num(f.clan_id)) || fail(404, 'no such clan');
    const list = c.chat.filter(m => m.type === 1 || (m.cr && m.cr.status === 6)).slice(-num(f.limit, 20)).reverse();
    return { chat_messages: list.map(({ cr, ...m }) => ({ ...m, data: cr ? clanData(cr) : ZERO_DATA })) };
  },
  'clan.start'(f, u) {
    const c = clanOf(u), fee = num(f.diamond);
    if (!c) fail(409, 'not in a clan');
    if (u.diamond < fee) fail(402, 'not enough diamonds');
    u.diamond -= fee;
    const fbt = num(f.battle_type), cr = { id: ids.clanRoom++, clan_id: c.id, owner: u.user_id, battle: num(f.type), fbt, fee,
      perSide: { 2: 2, 3: 4 }[fbt] || 1, players: [u.user_id], status: 6 };
    cr.need = cr.battle === 1 ? cr.perSide : cr.perSide * 2;
    clanRooms.set(cr.id, cr);
    post(c, 2, u, 'Battle request', cr.id, cr);
    let note = 0;
    for (const m of c.members) if (m.user_id !== u.user_id) note = notify(users.get(m.user_id), 3, `${u.user_name} requested a clan battle`,
      { user_id: u.user_id, clan_id: c.id, clan_room_id: cr.id, room_type: GW, game_type: 3, diamond: fee, clan_match_type: cr.battle,
        friendly_battle_type: fbt, player_count: cr.perSide });
    if (cr.players.length >= cr.need) clanReady(cr);
    return { clan_room_id: cr.id, notification_id: note };
  },
  'clan.acceptRequest'(f, u) {
    const cr = clanRooms.get(num(f.clan_room_id));
    if (!cr || cr.status !== 6 || u.clan_id !== cr.clan_id) fail(409, 'room already begun');
    u.notes.forEach(n => { if (n.notification_type === 3 && n.data.clan_room_id === cr.id) n.done = true; });
    if (cr.players.includes(u.user_id)) return {};
    if (cr.players.length >= cr.need) fail(409, 'room full');
    if (u.diamond < cr.fee) fail(402, 'not enough diamonds');
    u.diamond -= cr.fee;
    cr.players.push(u.user_id);
    post(clans.get(cr.clan_id), 4, u, '', cr.id, cr);
    if (cr.players.length >= cr.need) clanReady(cr);
    return {};
  },
  'clan.requestGetDetail'(f, u) {
    const cr = clanRooms.get(num(f.clan_room_id)), room = cr && rooms.get(cr.room);
    const base = { status_comment: '', room_id: 0, treasure: 0, xp_reward: 0, room_player_list: [], clan_room_id: cr ? cr.id : 0, clan_room_player: [] };
    if (!cr || !cr.players.includes(u.user_id)) return { ...base, status: 0 };
    base.clan_room_player = cr.players.map(user_id => ({ user_id }));
    if (cr.status !== 7) return { ...base, status: cr.status, status_comment: cr.status === 6 ? 'waiting' : 'cancelled' };
    return { ...base, status: 7, status_comment: 'started', room_id: room.id, treasure: room.treasure, xp_reward: room.xp_reward,
      room_player_list: room.seats.map(roomPlayer) };
  },
  'clan.cancelRoom'(f, u) {
    const cr = clanRooms.get(num(f.clan_room_id));
    if (!cr || cr.status !== 6 || !cr.players.includes(u.user_id)) return {};
    clearTimeout(cr.timer);
    cr.ready = false;
    const c = clans.get(cr.clan_id);
    if (cr.owner === u.user_id) {
      cr.players.forEach(id => { users.get(id).diamond += cr.fee; });
      cr.status = 0;
      post(c, 3, null, '', cr.id);
    } else {
      u.diamond += cr.fee;
      cr.players = cr.players.filter(id => id !== u.user_id);
      post(c, 4, null, '', cr.id, cr);
    }
    return {};
  },
  // rooms
  'room.join'(f, u) {
    const mode = num(f.mode) === B4W ? B4W : GW, type = [1, 2, 3].includes(num(f.type)) ? num(f.type) : 1, fee = num(f.diamond);
    let room = type !== 1 && find(rooms, r => r.status === 6 && r.type === type && r.mode === mode && r.fee === fee &&
      r.seats.some(s => !s.kind) && !r.seats.some(s => s.user_id === u.user_id));
    if (!room) room = makeRoom(mode, type, fee, num(f.tutorial_mode) === 1, 2);
    const seat = seatUser(room, u);
    if (room.type === 1) startRoom(room);
    return { room_id: room.id, xp_reward: room.xp_reward, coin_control: seat.coins, team_id: seat.team_id,
      room_player_id: room.seats.indexOf(seat) + 1, room_team_player_id: seat.player_id };
  },
  'room.getDetail'(f) {
    const room = rooms.get(num(f.room_id)) || fail(404, 'no such room');
    return { room_detail: { room_status: room.status, time_remaining: hms(room.status === 6 ? Math.max(0, Math.ceil((room.deadline - Date.now()) / 1000)) : 0),
      room_status_comment: { 6: 'waiting', 1: 'started', 2: 'finished', 0: 'closed' }[room.status] }, treasure: room.treasure,
      xp_reward: room.xp_reward, room_players: room.seats.map(roomPlayer), board_type_two_data: boardTwo(room) };
  },
  'room.leave'(f, u) {
    const room = rooms.get(num(f.room_id)), seat = room && room.seats.find(s => s.user_id === u.user_id && s.kind === 1);
    if (!seat) return {};
    if (room.status === 6) {
      Object.assign(seat, { user_id: 0, user_name: '', kind: 0 });
      u.diamond += room.fee;
      if (!room.seats.some(s => s.kind)) { clearTimeout(room.waitTimer); room.status = 0; }
    } else if (room.status === 1) { seat.kind = 2; if (cur(room) === seat) schedule(room); }
    return {};
  },
  'room.invite'(f, u) {
    const room = rooms.get(num(f.room_id)), o = users.get(num(f.invite_user_id));
    const seat = room && room.seats.find(s => s.user_id === u.user_id);
    if (!seat || !o) fail(404, 'no such room or user');
    return { notification_id: notify(o, 1, `${u.user_name} invited you to play`, { user_id: u.user_id, room_id: room.id, room_type: room.mode,
      game_type: room.type, diamond: room.fee, team_id: seat.team_id }) };
  },
  'room.respond'(f, u) {
    const room = rooms.get(num(f.room_id));
    u.notes.forEach(n => { if (n.notification_type === 1 && n.data.room_id === num(f.room_id)) n.done = true; });
    const no = { status: 0, roomId: 0, roomPlayerId: 0, team_id: '', roomTeamPlayerId: '' };
    if (num(f.type) !== 1 || !room || room.status !== 6 || !room.seats.some(s => !s.kind) || u.diamond < room.fee) return no;
    const seat = room.seats.find(s => s.user_id === u.user_id && s.kind === 1) || seatUser(room, u, f.team_id || null);
    return { status: 1, roomId: room.id, roomPlayerId: room.seats.indexOf(seat) + 1, team_id: seat.team_id, roomTeamPlayerId: seat.player_id };
  },
  'room.getLatestRoom'(f, u) {
    const room = [...rooms.values()].reverse().find(r => r.status === 1 && r.seats.some(s => s.user_id === u.user_id && s.kind === 1));
    return room ? { room_id: room.id } : fail(404, 'no running room');
  },
};

function parseBody(req, buf) {
  const type = req.headers['content-type'] || '';
  if (type.includes('multipart/form-data')) {
    const out = {}, sep = Buffer.from('--' + /boundary=("?)([^";]+)\1/.exec(type)[2]);
    for (let i = buf.indexOf(sep), next; i >= 0 && (next = buf.indexOf(sep, i + sep.length)) >= 0; i = next) {
      const part = buf.subarray(i + sep.length + 2, next - 2), h = part.indexOf('\r\n\r\n');
      const head = part.subarray(0, Math.max(h, 0)).toString(), name = /name="([^"]*)"/.exec(head);
      if (h > 0 && name) out[name[1]] = /filename=/.test(head) ? part.subarray(h + 4) : part.subarray(h + 4).toString();
    }
    return out;
  }
  if (type.includes('json')) try { return JSON.parse(buf.toString() || '{}'); } catch { return {}; }
  return Object.fromEntries(new URLSearchParams(buf.toString()));
}
const send = (res, code, body, type = 'application/json') => {
  res.writeHead(code, { 'Content-Type': type });
  res.end(type === 'application/json' ? JSON.stringify(body) : body);
};

const server = http.createServer((req, res) => {
  const url = new URL(req.url, 'http://x'), host = req.headers.host || `127.0.0.1:${PORT}`;
  const chunks = [];
  req.on('data', c => chunks.push(c));
  req.on('end', () => {
    const pic = /^\/profile_picture\/(\d+)\.png$/.exec(url.pathname);
    if (pic) return send(res, 200, (users.get(Number(pic[1])) || {}).picture || PNG, 'image/png');
    if (req.method !== 'POST' || !url.pathname.endsWith('rest.php')) return send(res, 200, 'ok', 'text/plain');
    try {
      const query = Object.fromEntries(url.searchParams), bare = [...url.searchParams.keys()].find(k => api[k]);
      const form = { ...query, ...parseBody(req, Buffer.concat(chunks)) }, method = form.methodName || bare;
      if (!api[method]) fail(404, 'unknown method ' + method);
      const u = method === 'config.get' || method === 'user.login' ? null : authed(form);
      send(res, 200, api[method](form, u, host));
    } catch (e) {
      if (!e.code) console.error(e);
      send(res, e.code || 500, { error: e.message });
    }
  });
});

// ---------- sockets ----------
const io = new Server(server, { cors: { origin: '*' } });
const parse = a => { if (typeof a !== 'string') return a || {}; try { return JSON.parse(a) ?? {}; } catch { return {}; } };
const socketUser = d => { const u = users.get(Number(d.userId)); return u && u.token === d.accessToken ? u : null; };
io.on('connection', socket => {
  let room = null;
  const roomOf = d => { const u = socketUser(d), r = rooms.get(Number(d.roomId != null ? d.roomId : d.tutorialId)); return u && r && r.pieces ? [u, r] : []; };
  const decide = (u, r, playerId, coin, dice) => {
    const s = cur(r);
    if (r.over || s.user_id !== u.user_id || s.kind !== 1 || (playerId && playerId !== s.player_id)) return;
    begin(r);
    play(r, s, coin || '', Number(dice) || 0);
  };
  socket.on('joinroom', a => {
    const [u, r] = roomOf(parse(a));
    if (!r) return;
    const seat = r.seats.find(s => s.user_id === u.user_id);
    room = r;
    clearTimeout(r.emptyTimer);
    socket.join('room' + r.id);
    r.sockets.set(socket.id, { socket, team: seat ? seat.team : 0 });
    r.joined.add(u.user_id);
    if (!r.tutorial || r.begun) socket.emit('turn', turnPayload(r, {}, seat ? seat.team : 0));
    if (!r.tutorial && r.seats.every(s => s.kind !== 1 || r.joined.has(s.user_id))) begin(r);
  });
  socket.on('player_decision', a => { const d = parse(a), [u, r] = roomOf(d); if (r) decide(u, r, d.playerId, d.coinId, d.diceValue); });
  socket.on('tutorial_mode', a => {
    const d = parse(a), [u, r] = roomOf(d);
    if (!r) return;
    if (d.phase === 'phase_update') decide(u, r, null, d.gangsterId, d.diceValue); else begin(r);
  });
  socket.on('tutorial_over', a => { const [, r] = roomOf(parse(a)); if (r) begin(r); });
  socket.on('message', a => {
    const d = parse(a), [, r] = roomOf(d), seat = r && r.seats.find(s => s.player_id === d.playerId);
    if (seat) io.to('room' + r.id).emit('messageBroadcast', { playerId: seat.player_id, teamId: seat.team_id, messageIndex: Number(d.messageIndex) || 0 });
  });
  socket.on('disconnect', () => {
    if (!room || !room.sockets.delete(socket.id) || room.sockets.size) return;
    const r = room; // nobody watches any more: stop the match after a grace time, unless someone joins again
    r.emptyTimer = setTimeout(() => { if (!r.sockets.size && r.status === 1) { clearTimeout(r.timer); Object.assign(r, { over: true, status: 2 }); } }, JOIN_WAIT * 1000);
  });
});
chatNs = io.of('/chat-Room');
chatNs.on('connection', socket => {
  socket.on('joinChatRoom', a => { const d = parse(a); socket.join('clan' + Number(typeof d === 'object' ? d.clanId : d)); });
  socket.on('chat_message', a => {
    const d = parse(a), u = socketUser(d), c = clans.get(Number(d.clanId)), text = String(d.message || '').trim();
    if (u && c && u.clan_id === c.id && text) post(c, 1, u, text);
  });
});

server.listen(PORT, () => console.log(`listening on ${server.address().port}`));
