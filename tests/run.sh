#!/bin/bash
# Builds everything and runs the tests: starts MariaDB when it is not running, loads the
# DataSource schema and what the tests need, then runs the tests under Xvfb.
set -e
cd "$(dirname "$0")/.."
mysqladmin -u root status > /dev/null 2>&1 || service mariadb start
mysql -u root < DataSource/data_source.sql
mysql -u root < tests/setup.sql
xvfb-run -a dotnet test Libraries.slnx
