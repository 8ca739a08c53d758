-- The tests' database and users (run as root by .ci/run; see README).
CREATE DATABASE IF NOT EXISTS allador_test;
CREATE TABLE IF NOT EXISTS allador_test.perm_table (id INT PRIMARY KEY, name VARCHAR(50));
CREATE USER IF NOT EXISTS 'allador'@'%' IDENTIFIED BY 'allador';
GRANT ALL PRIVILEGES ON allador_test.* TO 'allador'@'%';
-- one user for each place a write privilege can be granted, and one without it
CREATE USER IF NOT EXISTS 'allador_tbl'@'%' IDENTIFIED BY 'allador';
GRANT SELECT, INSERT, UPDATE ON allador_test.perm_table TO 'allador_tbl'@'%';
CREATE USER IF NOT EXISTS 'allador_global'@'%' IDENTIFIED BY 'allador';
GRANT SELECT, INSERT, UPDATE ON *.* TO 'allador_global'@'%';
CREATE USER IF NOT EXISTS 'allador_ro'@'%' IDENTIFIED BY 'allador';
GRANT SELECT ON allador_test.* TO 'allador_ro'@'%';
