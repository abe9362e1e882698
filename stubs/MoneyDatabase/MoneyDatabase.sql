-- Stand-in of Money S4/S5's database (SQL Server, not to be had here) for the connectors MoneySxConnector and
-- MoneyS5Connector, in PostgreSQL: the e-shop view of Money's currencies they read and write (CSW_EObchod_Mena, an
-- updatable view), over a plain table of its rows by e-shop. Run on a database the connectors reach (the tests run
-- it on theirs); it starts empty.
DROP VIEW IF EXISTS CSW_EObchod_Mena;
DROP TABLE IF EXISTS MoneyStandIn_Mena;
CREATE TABLE MoneyStandIn_Mena (
  EShop_ID text,
  Kod text,
  Nazev text,
  Symbol text
);
CREATE VIEW CSW_EObchod_Mena AS SELECT EShop_ID, Kod, Nazev, Symbol FROM MoneyStandIn_Mena;
