-- Dane startowe zaślepki SQL Server: system, konta, aukcje konta 1 (oferty z allegro.json), metody dostawy.
insert into AUK_SYSTEMY (ID_SYSTEMU, TRYB, DEBUG) values (1, 'S', 0);

insert into AUK_KONFIGURACJA (ID_KONFIGURACJI, TOKEN, TOKEN_WAZNY_DO) values (1, 'token-konta-1', '2099-12-31 23:59:59');
insert into AUK_KONFIGURACJA (ID_KONFIGURACJI, TOKEN, TOKEN_WAZNY_DO) values (2, 'token-konta-2', '2020-01-01 00:00:00');
insert into AUK_KONFIGURACJA_POZ (ID_KONFIGURACJI, KOD, WARTOSC) values (1, 'NiePobierajZmianAukcji', '1');

-- 1, 2: trwające, 3: trwająca w bazie, zakończona w Allegro, 4: już zaimportowana przez REST,
-- 5: oferta z parametrem spoza kategorii, 6: numer, którego Allegro nie zna
insert into AUK_ALL_AUKCJE (ID, ID_KONTA, NUMER_AUKCJI, KOD_STATUSU, REST, IMPORTOWANA) values (1, 1, '7000000001', 'T', 0, 0);
insert into AUK_ALL_AUKCJE (ID, ID_KONTA, NUMER_AUKCJI, KOD_STATUSU, REST, IMPORTOWANA) values (2, 1, '7000000002', 'T', 0, 0);
insert into AUK_ALL_AUKCJE (ID, ID_KONTA, NUMER_AUKCJI, KOD_STATUSU, REST, IMPORTOWANA) values (3, 1, '7000000003', 'T', 0, 0);
insert into AUK_ALL_AUKCJE (ID, ID_KONTA, NUMER_AUKCJI, KOD_STATUSU, REST, IMPORTOWANA) values (4, 1, '7000000004', 'Z', 1, 1);
insert into AUK_ALL_AUKCJE (ID, ID_KONTA, NUMER_AUKCJI, KOD_STATUSU, REST, IMPORTOWANA) values (5, 1, '7000000005', 'N', 0, 0);
insert into AUK_ALL_AUKCJE (ID, ID_KONTA, NUMER_AUKCJI, KOD_STATUSU, REST, IMPORTOWANA) values (6, 1, '7999999999', 'N', 0, 0);

insert into AUK_ALL_AUKCJE_POLA (ID_AUKCJI, FID_NUMER, TYP, WARTOSC, OPCJE) values (5, 1, 1, 'Ładowarka samochodowa USB-C', 0);
insert into AUK_ALL_AUKCJE_POLA (ID_AUKCJI, FID_NUMER, TYP, WARTOSC, OPCJE) values (5, 8, 1, '35.00', 0);

insert into AUK_ALL_DANE_DOSTAWY (shipmentId, shipmentName) values ('b20ef9e1-faa2-4f25-9032-adbea23e5cb9', 'Allegro Paczkomaty InPost');
insert into AUK_ALL_DANE_DOSTAWY (shipmentId, shipmentName) values ('758fcd59-fbfa-4453-ae07-4800d72c2ca5', 'Kurier DPD');
insert into AUK_ALL_DANE_DOSTAWY (shipmentId, shipmentName) values ('9081532b-5ad3-467d-80bc-9252982e9dd8', 'Odbiór osobisty');
insert into AUK_ALL_DANE_DOSTAWY (shipmentId, shipmentName) values ('5d9c7838-e05f-4dec-afdd-58e884170ba7', 'Pocztex Kurier48 (wycofana)');
