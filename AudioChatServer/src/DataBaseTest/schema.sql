-- The database of the audio chat server: the tables DatabaseInterface reads and writes, and the
-- user the server logs in as (UdpServer: user test, empty password, database chatty).
-- Load it as the database's root: mariadb < schema.sql
CREATE DATABASE IF NOT EXISTS chatty;
USE chatty;

CREATE TABLE IF NOT EXISTS Users (
    u_id INT UNSIGNED NOT NULL AUTO_INCREMENT PRIMARY KEY,
    u_name VARCHAR(16) NOT NULL UNIQUE
);

CREATE TABLE IF NOT EXISTS Pwrd (
    p_id INT UNSIGNED NOT NULL AUTO_INCREMENT PRIMARY KEY,
    phash VARCHAR(92) NOT NULL
);

CREATE TABLE IF NOT EXISTS U_P (
    u_id INT UNSIGNED NOT NULL,
    p_id INT UNSIGNED NOT NULL,
    PRIMARY KEY (u_id, p_id),
    FOREIGN KEY (u_id) REFERENCES Users(u_id) ON DELETE CASCADE,
    FOREIGN KEY (p_id) REFERENCES Pwrd(p_id) ON DELETE CASCADE
);

CREATE TABLE IF NOT EXISTS Rooms (
    r_id INT UNSIGNED NOT NULL AUTO_INCREMENT PRIMARY KEY,
    r_name VARCHAR(16) NOT NULL UNIQUE,
    u_id INT UNSIGNED NOT NULL,
    FOREIGN KEY (u_id) REFERENCES Users(u_id) ON DELETE CASCADE
);

CREATE TABLE IF NOT EXISTS R_U (
    r_id INT UNSIGNED NOT NULL,
    u_id INT UNSIGNED NOT NULL,
    PRIMARY KEY (r_id, u_id),
    FOREIGN KEY (r_id) REFERENCES Rooms(r_id) ON DELETE CASCADE,
    FOREIGN KEY (u_id) REFERENCES Users(u_id) ON DELETE CASCADE
);

CREATE USER IF NOT EXISTS 'test'@'localhost';
CREATE USER IF NOT EXISTS 'test'@'127.0.0.1';
GRANT ALL PRIVILEGES ON chatty.* TO 'test'@'localhost';
GRANT ALL PRIVILEGES ON chatty.* TO 'test'@'127.0.0.1';
