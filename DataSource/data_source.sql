-- The registry of databases that DataSource reads and writes, in the database its connection names.
-- Names may repeat: GetConnection answers null for a repeated name. An empty master means none.
CREATE DATABASE IF NOT EXISTS migrater;
USE migrater;
CREATE TABLE IF NOT EXISTS data_source (
  name VARCHAR(255) NOT NULL,
  host VARCHAR(255) NOT NULL,
  user VARCHAR(255) NOT NULL,
  password VARCHAR(255) NOT NULL,
  port INT NOT NULL,
  catalog VARCHAR(255) NOT NULL,
  master VARCHAR(255) NOT NULL DEFAULT ''
);
