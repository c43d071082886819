-- The app's database: the news table that NoticiasManager reads, and the user it connects as.
-- Safe to run again.
CREATE DATABASE IF NOT EXISTS calsazo_giant;
CREATE TABLE IF NOT EXISTS calsazo_giant.noticias (
	idNoticia INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
	titulo VARCHAR(255),
	texto TEXT,
	shortText VARCHAR(500),
	imagen VARCHAR(255),
	link VARCHAR(500),
	fcRegistro DATETIME,
	fcUpdate DATETIME
);
CREATE USER IF NOT EXISTS 'DB_USER'@'localhost' IDENTIFIED BY 'DB_PASSWORD';
GRANT ALL PRIVILEGES ON calsazo_giant.* TO 'DB_USER'@'localhost';
