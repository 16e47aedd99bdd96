-- Database hbp of the game server (DBManager). Plain and idempotent: applying it again changes nothing.

-- A running server and the port it listens on; a server removes its row when it stops.
CREATE TABLE IF NOT EXISTS server (
	id serial PRIMARY KEY,
	port integer NOT NULL UNIQUE
);

-- A player known to the site; rand_id is the random id its client is handed.
CREATE TABLE IF NOT EXISTS player (
	id serial PRIMARY KEY,
	rand_id text NOT NULL UNIQUE,
	name text NOT NULL
);

-- A match: created when it starts, winner and finish time set when it ends.
CREATE TABLE IF NOT EXISTS match (
	id serial PRIMARY KEY,
	round_count integer NOT NULL,
	winner_id integer,
	started timestamptz NOT NULL DEFAULT now(),
	finished timestamptz
);

-- Who played a match and how it went for them. player_id is the game's player id (a player's id
-- for players from the site, the game's own index for bots), so it does not reference player.
CREATE TABLE IF NOT EXISTS match_player (
	match_id integer NOT NULL REFERENCES match(id) ON DELETE CASCADE,
	player_id integer NOT NULL,
	kills integer NOT NULL DEFAULT 0,
	deaths integer NOT NULL DEFAULT 0,
	wins integer NOT NULL DEFAULT 0,
	PRIMARY KEY (match_id, player_id)
);
