#!/usr/bin/env bash
# Builds everything, starts the program with the tests' data, runs the tests, stops the program.
cd "$(dirname "$0")"
./start.sh tests/data/*.sql || { ./start.sh stop; exit 1; }
dotnet test tests -v q -nologo
rc=$?
./start.sh stop
exit $rc
