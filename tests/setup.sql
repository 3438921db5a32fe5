-- What the tests and the example need on the local MariaDB: their own database and account, and
-- the account that DataSource names (load DataSource/data_source.sql too).
CREATE DATABASE IF NOT EXISTS cara_test;
CREATE USER IF NOT EXISTS 'cara'@'%' IDENTIFIED BY 'cara';
GRANT ALL ON cara_test.* TO 'cara'@'%';
CREATE USER IF NOT EXISTS '<db_user>'@'%' IDENTIFIED BY '<db_password>';
GRANT ALL ON migrater.* TO '<db_user>'@'%';
