-- The example's database, table and user (run as root: see README).
CREATE DATABASE IF NOT EXISTS allador_demo;
CREATE TABLE IF NOT EXISTS allador_demo.contact (
  id INT NOT NULL PRIMARY KEY,
  name VARCHAR(50) NOT NULL,
  phone VARCHAR(30) NULL,
  birthday DATE NULL,
  changed_by VARCHAR(50) NULL,
  changed_at DATETIME NULL
);
CREATE USER IF NOT EXISTS 'demo'@'%' IDENTIFIED BY 'demo';
GRANT SELECT, INSERT, UPDATE ON allador_demo.* TO 'demo'@'%';
